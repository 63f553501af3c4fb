/*
 * Copies the settings of one branch and item class to other branches. On the first request,
 * Page_Load stores the type, branch_no and item_clsno query values in ViewState. btnSave_Click
 * builds the source model from ViewState and splits the target list in ucWarehouse on '|'. For
 * each target it checks the branch with BDBranchInfoBll.Exists for the logged-in operator, then
 * calls ItemSetCopy with the class number from txtItemCls. Branches that fail are collected and
 * reported in a single alert.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using AjaxPro;
using EVMETOR.ISHOP4.BLL.Publication;

public partial class ProCode_Rtm_DuductClsCopy : BasePage
{
    /// <summary>
    /// 操作状态
    /// </summary>
    public int OperType
    {
        // Defaults to Modify when no type was passed. The stored value is parsed with
        // Convert.ToInt16, so a non-numeric type throws when read.
        get
        {
            if (this.ViewState["OperType"] == null)
            {
                return (int)SheetState.Modify;
            }
            return Convert.ToInt16(this.ViewState["OperType"].ToString());
        }
    }

    public string BranchNo
    {
        get
        {
            if (this.ViewState["branch_no"] == null)
            {
                return "";
            }
            return this.ViewState["branch_no"].ToString();
        }
    }

    public string ItemClsNo
    {
        get
        {
            if (this.ViewState["item_clsno"] == null)
            {
                return "";
            }
            return this.ViewState["item_clsno"].ToString();
        }
    }

    private RMDuductClsBll _objDuductClsBll = new RMDuductClsBll();

    private RMVipTypeBll _rmVipTypeBll = new RMVipTypeBll();

    private static string supcustFlag = string.Empty;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Rtm_DuductClsCopy), this.Page);
        if (!IsPostBack)
        {
            if (Request.QueryString["type"] != null)
            {
                this.ViewState["OperType"] = Request.QueryString["type"];
            }
            if (Request.QueryString["branch_no"] != null)
            {
                this.ViewState["branch_no"] = Request.QueryString["branch_no"];
            }
            
           
            if (Request.QueryString["item_clsno"] != null)
            {
                this.ViewState["item_clsno"] = Request.QueryString["item_clsno"];
            }
           
        }
    }

    /// <summary>
    /// 保存
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        t_bd_duduct_cls_set model = ControlToModel();
        //赋值默认
        model.branch_no = BranchNo;
        model.item_clsno = ItemClsNo;
        try
        {
            if (model == null)
            {
                Alert("没有可复制的设置!", this.Page);
                return;
            }
            string branch = this.ucWarehouse.Text.Trim();
            string clsno = this.txtItemCls.objNo.Text.Trim();
            if (string.IsNullOrEmpty(branch))
            {
                Alert("请选择机构!", this.Page);
                return;
            }
            // Example: "0002|0003|0001" with source "0001" copies to 0002 and 0003 and skips 0001.
            string[] arrbranch = branch.Split('|');
            string errbranch = string.Empty;
            BDBranchInfoBll bdBranchBll = new BDBranchInfoBll();
            foreach (string br in arrbranch)
            {
                if (br == model.branch_no)
                {
                    continue;
                }
                // A branch not found for this operator is recorded as failed and nothing is copied
                // to it.
                if (!bdBranchBll.Exists(br, BasePage.GVar.LoginBranchNo, BasePage.GVar.TradeType, BasePage.GVar.IsAreaOper, BasePage.GVar.OperId))
                {
                    errbranch += "[" + br + "]门店、";
                    continue;
                }
                int res = _objDuductClsBll.ItemSetCopy(model, br, clsno);
                // A result of zero or less counts as a failure for that branch.
                if (res <= 0)
                {
                    errbranch += "[" + br + "]门店、";
                }
            }
            if (!string.IsNullOrEmpty(errbranch))
            {
                // TrimEnd drops the trailing separator, so "[0002]门店、[0003]门店、" becomes
                // "[0002]门店、[0003]门店". Copies to the other branches are kept.
                Alert(errbranch.TrimEnd('、') + "复制失败!", this.Page);
                return;
            }
            else
            {
                Alert("复制成功!", this.Page);
                return;
            }
        }
        catch (Exception ex)
        {
            // An exception ends the loop early, and copies already made to earlier branches stay
            // in place.
            Alert("复制失败!原因：" + ex.Message, this.Page);
        }
    }

    /// <summary>
    /// 将界面控件输入的值赋给数据实体属性
    /// </summary>
    /// <returns></returns>
    private t_bd_duduct_cls_set ControlToModel()
    {
        return new t_bd_duduct_cls_set 
        { 
            branch_no =  BranchNo
        };
    }

    protected void btnClose_Click(object sender, EventArgs e)
    {
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> parent.ExecFun();parent.close();</script>", false);
    }
}
