/*
 * Edits a per-branch, per-item-class rate record with a memo. On first load, Page_Load copies
 * query-string values into the branch and class pickers, defaults the rate, and in modify mode
 * locks both pickers and loads the stored record. On save, btnSave_Click builds the record from
 * the controls through ControlToModel, checks it, and stores it with AddSet. The close button asks
 * the parent window to run its callback and close.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using AjaxPro;
using EVMETOR.ISHOP4.BLL.Publication;

public partial class ProCode_Rtm_DuductClsInput : BasePage
{
    /// <summary>
    /// 操作状态
    /// </summary>
    public int OperType
    {
        // Falls back to Modify when no "type" was stored in ViewState, so a page opened without a
        // type acts as an edit of an existing record.
        get
        {
            if (this.ViewState["OperType"] == null)
            {
                return (int)SheetState.Modify;
            }
            return Convert.ToInt16(this.ViewState["OperType"].ToString());
        }
    }

    /// <summary>
    /// These properties hold query-string values only for the current request, and saving reads the
    /// picker controls instead.
    /// </summary>
    public string BranchNo { get; set; }

    public string BranchName { get; set; }

    public string ItemClsNo { get; set; }

    public string ItemClseName { get; set; }

    private RMDuductClsBll _objDuductClsBll = new RMDuductClsBll();
    private RMVipTypeBll _rmVipTypeBll = new RMVipTypeBll();
    private RMTendVipInfoBll _tendBll = new RMTendVipInfoBll();
    private RMVipDiscountBll _vipDisBll = new RMVipDiscountBll();
    t_rm_vip_type model = new t_rm_vip_type();
    private static string supcustFlag = string.Empty;
    protected void Page_Load(object sender, EventArgs e)
    {
        // This runs before the IsPostBack check, so the AjaxPro registration happens on postbacks
        // too.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Rtm_DuductClsInput), this.Page);
        if (!IsPostBack)
        {
            if (Request.QueryString["type"] != null)
            {
                this.ViewState["OperType"] = Request.QueryString["type"];
            }
            if (Request.QueryString["branch_no"] != null)
            {
                BranchNo = Request.QueryString["branch_no"];
            }
            if (Request.QueryString["branch_name"] != null)
            {
                BranchName = Request.QueryString["branch_name"];
            }
            // The picker is filled only when both the number and the name are present, and the
            // same holds for the class picker below.
            if (!string.IsNullOrEmpty(BranchNo) && !string.IsNullOrEmpty(BranchName))
            {
                this.ucWarehouse.objNo.Text = BranchNo;
                this.ucWarehouse.objName.Text = BranchName;
            }
            
            if (Request.QueryString["item_clsno"] != null)
            {
                ItemClsNo = Request.QueryString["item_clsno"];
            }
            if (Request.QueryString["item_clsname"] != null)
            {
                ItemClseName = Request.QueryString["item_clsname"];
            }
            if (!string.IsNullOrEmpty(ItemClsNo) && !string.IsNullOrEmpty(ItemClseName))
            {
                this.txtItemClsNo.objNo.Text = ItemClsNo;
                this.txtItemClsNo.objName.Text = ItemClseName;
            }
            // The zero rate is a default for new records and is replaced below when a stored
            // record is found.
            this.txtDiscount.Text = PubClass.FormatRate("0.00");
            if (OperType == (int)SheetState.Modify)
            {
                // Branch and class together form the record's key, so they are locked while
                // editing.
                ucWarehouse.ctlEnabled = false;
                txtItemClsNo.ctlEnabled = false;
                // When no record matches, memo and rate keep their defaults.
                t_bd_duduct_cls_set model = _objDuductClsBll.GetItemSet(BranchNo, ItemClsNo);
                if (model != null)
                {
                    txtMomo.Text = model.memo;
                    txtDiscount.Text = PubClass.FormatRate(SIString.TryStr(model.cls_rate));
                }
            }
        }
    }

    protected void btnInsert_Click(object sender, EventArgs e)
    { 
        
    }

    /// <summary>
    /// 保存
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            t_bd_duduct_cls_set model = ControlToModel();
            EVMETOR.ISHOP4.BLL.BDItemClsBll itmClsBll = new EVMETOR.ISHOP4.BLL.BDItemClsBll();
            EVMETOR.ISHOP4.BLL.BDBranchInfoBll bdBranchBll = new EVMETOR.ISHOP4.BLL.BDBranchInfoBll();
            if (string.IsNullOrEmpty(model.branch_no))
            {
                Alert("机构不能为空!", this.Page);
                return;
            }
            if (string.IsNullOrEmpty(model.item_clsno))
            {
                Alert("类别不能为空!", this.Page);
                return;
            }
            // Both checks run only after the empty checks above, and the first failure alerts and
            // stops the save.
            if (!bdBranchBll.Exists(model.branch_no, BasePage.GVar.LoginBranchNo, BasePage.GVar.TradeType, BasePage.GVar.IsAreaOper, BasePage.GVar.OperId))
            {
                Alert("机构不存在或无权限！", this.Page);
                return;
            }
            if (!itmClsBll.Exists(model.item_clsno,"0"))
            {
                Alert("类别不存在或已禁用!", this.Page);
                return;
            }
            int res = _objDuductClsBll.AddSet(model);
            // Only a positive result shows the success alert; zero or less shows nothing.
            if (res > 0)
            {
                Alert("保存成功!", this.Page);
            } 
        }
        catch (Exception ex)
        {
            // This also catches the FormatException from ControlToModel when the rate box holds an
            // empty or non-numeric value.
            Alert("保存失败!原因：" + ex.Message, this.Page);
        }
    }

  

    /// <summary>
    /// 将界面控件输入的值赋给数据实体属性
    /// </summary>
    /// <returns></returns>
    private t_bd_duduct_cls_set ControlToModel()
    {
        // The rate text is trimmed before Convert.ToDecimal, so surrounding spaces are accepted.
        return new t_bd_duduct_cls_set 
        { 
            branch_no =  this.ucWarehouse.objNo.Text,
            item_clsno= this.txtItemClsNo.objNo.Text,
            cls_rate =Convert.ToDecimal( this.txtDiscount.Text.Trim()),
            memo = this.txtMomo.Text
        };
    }

    protected void btnClose_Click(object sender, EventArgs e)
    {
        // The last argument is false because the string already contains its own script tags.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> parent.ExecFun();parent.close();</script>", false);
    }
}
