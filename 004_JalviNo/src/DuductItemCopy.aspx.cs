/*
 * Copies one branch's item commission settings to another branch, optionally limited by item class
 * and brand. The source branch, type and item number arrive in the query string on the first
 * request and are kept in ViewState. btnSave_Click wraps the source branch in a model through
 * ControlToModel, checks the target branch chosen in the picker, and calls ItemSetCopy. Every
 * outcome is reported with an alert. Closing runs the parent's ExecFun before closing it.
 */
using System;
using System.Web.UI;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.Common;
using EVMETOR.WebControl;
using EVMETOR.ISHOP4.MODEL;
using AjaxPro;

public partial class ProCode_Rtm_DuductItemCopy : BasePage
{
    RMDuductItemBll _objDuductItemBll = new RMDuductItemBll();
    RMVipTypeBll _rmVipTypeBll = new RMVipTypeBll();
    RMTendVipInfoBll _tendBll = new RMTendVipInfoBll();
    RMVipDiscountBll _vipDisBll = new RMVipDiscountBll();

    private static string supcustFlag = string.Empty;
    t_rm_vip_type model = new t_rm_vip_type();

    #region Attribute
    /// <summary>
    /// Defaults to 1 when no type was passed. The stored query string text is converted on each
    /// read.
    /// </summary>
    public int OperType
    {
        get
        {
            if (this.ViewState["OperType"] == null)
            {
                return 1;
            }
            return Convert.ToInt16(this.ViewState["OperType"].ToString());
        }
    }
    /// <summary>
    /// 提成机构
    /// </summary>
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
    /// <summary>
    /// 商品编号
    /// </summary>
    public string ItemNo
    {
        get
        {
            if (this.ViewState["item_no"] == null)
            {
                return "";
            }
            return this.ViewState["item_no"].ToString();
        }
    }
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registers the page with AjaxPro on every request, postbacks included.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Rtm_DuductItemCopy), this.Page);
        if (!IsPostBack)
        {
            // Query values are captured only on the first request; postbacks rely on ViewState.
            if (Request.QueryString["type"] != null)
            {
                this.ViewState["OperType"] = Request.QueryString["type"];
            }
            if (Request.QueryString["branch_no"] != null)
            {
                this.ViewState["branch_no"] = Request.QueryString["branch_no"];
            }
            if (Request.QueryString["item_no"] != null)
            {
                this.ViewState["item_no"] = Request.QueryString["item_no"];
            }
        }
    }
    /// <summary>
    /// 复制 按钮事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        t_bd_deduct_item_set model = ControlToModel();
        try
        {
            if (model == null)
            {
                Alert("没有可复制的设置!", this.Page);
                return;
            }
            // Target branch, item class and brand come from the pickers' objNo boxes. Class and
            // brand may stay empty.
            string branchNo = ucWarehouse.objNo.Text.Trim();
            string itemCls = txtItemCls.objNo.Text.Trim();
            string itemBrand =txtItemBrand.objNo.Text.Trim();
            if(string.IsNullOrEmpty(branchNo))
            {
                Alert("请选择机构!", this.Page);
                return;
            }
            // Copying onto the source branch is refused. The comparison is exact, with only the
            // target trimmed.
            if (branchNo == model.branch_no)
            {
                Alert("被复制的分店与复制的分店不能相同!", this.Page);
                return;
            }
            // A positive count means rows were copied; zero or less is reported as nothing
            // matching. Exceptions show their message.
            int iRet = _objDuductItemBll.ItemSetCopy(model,branchNo,itemCls,itemBrand);
            if (iRet > 0)
            {
                Alert("复制成功!", this.Page);
                return;
            }
            else
            {
                Alert("没有符合条件的数据被复制!", this.Page);
                return;
            }
        }
        catch (Exception ex)
        {
            Alert("复制失败!原因：" + ex.Message, this.Page);
        }
    }

    #region 界面数据转换成Model
    /// <summary>
    /// Only the source branch from ViewState is filled; every other field keeps its default.
    /// </summary>
    private t_bd_deduct_item_set ControlToModel()
    {
        //提成机构
        return new t_bd_deduct_item_set { branch_no = this.BranchNo };
    }
    #endregion

    protected void btnClose_Click(object sender, EventArgs e)
    {
        // Calls the parent frame's ExecFun, then closes the parent.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> parent.ExecFun();parent.close();</script>", false);
    }
}
