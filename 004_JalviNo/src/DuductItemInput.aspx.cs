/*
 * Drives a Web Forms page for entering a t_bd_deduct_item_set record, keyed by branch and item. On
 * the first request, Page_Load fills the branch and item pickers from the query string. When
 * OperType is 1, it locks both pickers and loads any stored setting through GetItemSet. On save,
 * ControlToModel reads the controls back into a model, which is checked for presence, branch
 * permission, item existence and, for type "1", an amount ceiling before AddSet stores it. Closing
 * hands control back to the parent window's script.
 */
using System;
using System.Web.UI;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.Common;
using EVMETOR.WebControl;
using EVMETOR.ISHOP4.MODEL;
using AjaxPro;

public partial class ProCode_Rtm_DuductItemInput : BasePage
{
    RMDuductItemBll _objDuductItemBll = new RMDuductItemBll();
    RMVipTypeBll _rmVipTypeBll = new RMVipTypeBll();
    RMTendVipInfoBll _tendBll = new RMTendVipInfoBll();
    RMVipDiscountBll _vipDisBll = new RMVipDiscountBll();

    private static string supcustFlag = string.Empty;
    t_rm_vip_type model = new t_rm_vip_type();

    #region Attribute
    public int OperType
    {
        get
        {
            // With no "type" value stored, the page acts as mode 1, which locks the pickers and
            // loads a stored setting; a non-numeric "type" makes Convert.ToInt16 throw.
            if (this.ViewState["OperType"] == null)
            {
                return 1;
            }
            return Convert.ToInt16(this.ViewState["OperType"].ToString());
        }
    }
    /// <summary>
    /// 机构编码
    /// </summary>
    public string BranchNo
    { get; set; }
    /// <summary>
    /// 机构名称
    /// </summary>
    public string BranchName
    { get; set; }
    /// <summary>
    /// 商品编号
    /// </summary>
    public string ItemNo
    { get; set; }
    /// <summary>
    /// 商品名称
    /// </summary>
    public string ItemName
    { get; set; }
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(ProCode_Rtm_DuductItemInput), this.Page);
        // The query string is read only on the first request; on postbacks only OperType survives,
        // in ViewState, while BranchNo and ItemNo come back empty.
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
            // The picker is prefilled only when both the number and the name arrived, so a lone
            // number leaves it blank.
            if (!string.IsNullOrEmpty(BranchNo) && !string.IsNullOrEmpty(BranchName))
            {
                ucWarehouse.objNo.Text = BranchNo;
                ucWarehouse.objName.Text = BranchName;
            }
            if (Request.QueryString["item_no"] != null)
            {
                ItemNo = Request.QueryString["item_no"]; 
            }
            if (Request.QueryString["item_name"] != null)
            {
                ItemName = Request.QueryString["item_name"]; 
            }
            if (!string.IsNullOrEmpty(ItemNo) && !string.IsNullOrEmpty(ItemName))
            {
                txtItemNo.objNo.Text = ItemNo;
                txtItemNo.objName.Text = ItemName;
            }
            // This default rate shows when no stored setting is found.
            txtDiscount.Text = PubClass.FormatRate("0.00");
            if (OperType == 1)
            {
                // Disabling the pickers keeps the branch and item key fixed, so a save writes over
                // the same record that was loaded.
                ucWarehouse.ctlEnabled = false;
                txtItemNo.ctlEnabled = false;
                t_bd_deduct_item_set model = _objDuductItemBll.GetItemSet(BranchNo, ItemNo);
                if (model != null)
                {
                    txtMomo.Text = model.memo;
                    txtDiscount.Text = PubClass.FormatRate(SIString.TryStr(model.item_rate));
                    // "0" checks the B button, and any other value, null included, checks J;
                    // ControlToModel maps them back to "0" and "1".
                    if (model.dpfm_type == "0")
                    {
                        rdoDpfmTypeB.Checked = true;
                        rdoDpfmTypeJ.Checked = false;
                    }
                    else
                    {
                        rdoDpfmTypeB.Checked = false;
                        rdoDpfmTypeJ.Checked = true;
                    }
                }
            }
        }
    }

    protected void btnInsert_Click(object sender, EventArgs e)
    { 
    }
    /// <summary>
    /// 保存 按钮事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            // A rate text that isn't a number makes Convert.ToDecimal throw here, and the catch
            // below reports it.
            t_bd_deduct_item_set model = ControlToModel();
            #region 数据合法性验证
            BDItemInfoBll itemBll = new BDItemInfoBll();
            BDBranchInfoBll branchBll = new BDBranchInfoBll();
            if (string.IsNullOrEmpty(model.branch_no))
            {
                Alert("机构不能为空!", this.Page);
                return;
            }
            if (string.IsNullOrEmpty(model.item_no))
            {
                Alert("商品不能为空!", this.Page);
                return;
            }
            // Existence is checked against the logged-in branch, trade type, area flag and
            // operator, so a branch the user may not use is refused as well.
            if (!branchBll.Exists(model.branch_no, GVar.LoginBranchNo, GVar.TradeType, GVar.IsAreaOper, GVar.OperId))
            {
                Alert("机构不存在或无权限！", this.Page);
                return;
            }
            if (!itemBll.Exists(model.item_no))
            {
                Alert("商品不存在!", this.Page);
                return;
            }
            // For type "1" the amount may not exceed the branch sale price: with a price of 10.00,
            // 12 is refused, while 10 passes because the test is strictly less-than.
            if (model.dpfm_type == "1")
            {
                decimal dd = PubClass.GetSalePrice(model.item_no, model.branch_no);
                if (dd < model.item_rate)
                {
                    Alert("商品提成金额大于机构的零售价!", this.Page);
                    return;
                }
            }
            #endregion
            // AddSet serves both modes; only a positive result shows success, and zero or less
            // shows nothing.
            int iRet = _objDuductItemBll.AddSet(model);
            if (iRet > 0)
            {
                Alert("保存成功!", this.Page);
            }
        }
        catch (Exception ex)
        {
            // Any exception is shown to the user with its message appended.
            Alert("保存失败!原因：" + ex.Message, this.Page);
        }
    }

    #region 界面数据转换成Model
    private t_bd_deduct_item_set ControlToModel()
    {       
        return new t_bd_deduct_item_set
        {
            branch_no = ucWarehouse.objNo.Text,
            item_no = txtItemNo.objNo.Text,
            dpfm_type= rdoDpfmTypeB.Checked?"0":"1",
            item_rate = Convert.ToDecimal(txtDiscount.Text.Trim()),
            memo = txtMomo.Text
        };
    }
    #endregion

    protected void btnClose_Click(object sender, EventArgs e)
    {
        // The final false argument tells ScriptManager not to add script tags, since the string
        // already carries its own.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOW", "<script> parent.ExecFun();parent.close();</script>", false);
    }
}
