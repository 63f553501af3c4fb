/*
 * Moves one product record between the item page's controls and the t_bd_item_info held in model.
 * setOrderMessage reads the first row that _objItemInfoBll returns for an item number, fills the
 * controls, then binds the barcode, supplier and branch lists and keeps the loaded supplier list
 * in ViewState. ControlToModel goes the other way and turns blank prices into 0 and check boxes
 * into "1"/"0". NewToControl clears the page for a fresh item. CopyAdd keeps what setOrderMessage
 * loaded but clears the item number, hidItem and the build and modify details, so that the next
 * save adds a new item. SetCode and SelectValue are the shared helpers for code pickers and lists.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;

/// <summary>
/// 商品信息：页面与商品资料（model）之间的取值、赋值
/// </summary>
public partial class ProCode_Bas_BasItemImput
{
    /// <summary>
    /// Filled by ControlToModel on each call; it is a page field, so a field that call does not set
    /// keeps its earlier value.
    /// </summary>
    t_bd_item_info model = new t_bd_item_info();
    BDItemClsBll _objItemClsBll = new BDItemClsBll();
    BDItemBrandBll _dbBrand = new BDItemBrandBll();
    BDBaseCodeBll _objBaseCodeBll = new BDBaseCodeBll();
    PCPriceFlowMasterBll _objPcPriceFlowMasterBll = new PCPriceFlowMasterBll();

    /// <summary>
    /// 载入时的供应商列表（保存时比较约定价格的改动）
    /// </summary>
    private DataTable dtSupStar
    {
        // ViewState keeps the table across postbacks; it is null until setOrderMessage has loaded
        // an item.
        get { return ViewState["dtSupStar"] as DataTable; }
        set { ViewState["dtSupStar"] = value; }
    }

    /// <summary>
    /// 页面内容写入model：是否类的勾选存为"1"/"0"，空的价格、税率按0
    /// </summary>
    private void ControlToModel()
    {
        // dec gives 0 for blank text and passes anything else, trimmed, to SIString.TryDec. flag
        // stores a check box as "1" when ticked and "0" otherwise.
        Func<TextBox, decimal> dec = box => box.Text.Trim() != "" ? SIString.TryDec(box.Text.Trim()) : 0;
        Func<CheckBox, string> flag = box => box.Checked ? "1" : "0";
        model.item_no = txtItemNo.Text.Trim();
        model.item_name = txtItemName.Text.Trim();
        model.item_subname = txtSubName.Text.Trim();
        // With system value bi_sub_have_set equal to "1", a blank sub number is saved as "0";
        // otherwise the trimmed text is saved, even when it is empty.
        model.item_subno = PubClass.GetSystemValue("bi_sub_have_set") == "1" && txtSubNo.Text.Trim() == "" ? "0" : txtSubNo.Text.Trim();
        model.item_rem = txtHelpCode.Text.Trim();
        // Class and brand codes are upper-cased, so "ab01" is saved as "AB01".
        model.item_clsno = txtItemCls.objNo.Text.Trim().ToUpper();
        model.item_brand = txtBranch.objNo.Text.Trim().ToUpper();
        // Maps the supply-mode text to a one-letter flag. For example "联营" gives "C", and any
        // other text, blank included, gives "A".
        switch (txtSupFlag.Text.Trim())
        {
            case "代销":
                model.item_sup_flag = "B";
                break;
            case "扣率代销":
                model.item_sup_flag = "F";
                break;
            case "联营":
                model.item_sup_flag = "C";
                break;
            case "租赁":
                model.item_sup_flag = "D";
                break;
            default:
                model.item_sup_flag = "A";
                break;
        }
        // These numeric fields go straight to SIString, so blank text is not replaced by 0 here
        // the way dec replaces it.
        model.sup_ly_rate = SIString.TryDec(txtCombRate.Text.Trim());
        model.main_supcust = txtSupNo.objNo.Text.Trim();
        model.unit_no = txtUnitNo.Text.Trim();
        model.combine_sta = ddlItemType.SelectedValue;
        model.po_cycle = SIString.TryInt(txtPoCycle.Text.Trim());
        model.vip_acc_num = SIString.TryDec(txtVipAccNum.Text.Trim());
        model.measure_flag = ddlMeasureFlag.SelectedValue;
        model.sale_flag = ddlSaleFlag.SelectedValue;
        model.item_supcust = txtItemSupcust.Text.Trim();
        model.memo = txtItemRemark.Text.Trim();
        model.valid_days = SIString.TryDec(txtValidDays.Text.Trim());
        model.item_size = txtItemSize.Text.Trim();
        model.product_area = txtProductArea.Text.Trim();
        model.purchase_spec = SIString.TryDec(txtPurchaseSpec.Text.Trim());
        // Blank means the current time. Other text goes to Convert.ToDateTime, which throws
        // FormatException when it cannot read a date.
        model.build_date = txtBuildDate.Text.Trim() == "" ? DateTime.Now : Convert.ToDateTime(txtBuildDate.Text.Trim());
        // When the builder name is blank or equals the logged-in operator's name, the current
        // operator id is saved; otherwise the id typed in txtBuildNo is saved.
        model.oper_id = txtBuildMan.Text.Trim() == "" || txtBuildMan.Text.Trim() == GVar.OperName ? GVar.OperId : txtBuildNo.Text.Trim();
        // The six picker codes are read untrimmed, and their positions map to pro_code1 through
        // pro_code6.
        string[] codes = new[] { txtProCode1, txtProCode2, txtProCode3, txtProCode4, txtProCode5, txtProCode6 }.Select(p => p.objNo.Text).ToArray();
        model.pro_code1 = codes[0];
        model.pro_code2 = codes[1];
        model.pro_code3 = codes[2];
        model.pro_code4 = codes[3];
        model.pro_code5 = codes[4];
        model.pro_code6 = codes[5];
        // Attributes 7 to 9 are typed in, or else taken from their code pickers; 8 and 9 (year, season) only so with the feature on.
        Func<TextBox, Controls_UCBaseCode, string> typed = (box, uc) => box.Visible && !String.IsNullOrWhiteSpace(box.Text) ? box.Text.Trim() : uc.objName.Text;
        model.pro_code7 = typed(txtProCode7, ucProCode7);
        // With EnableYearSeason off, the raw box text is kept, untrimmed and possibly empty, and
        // the pickers are ignored.
        model.pro_code8 = EnableYearSeason ? typed(txtProCode8, ucProCode8) : txtProCode8.Text;
        model.pro_code9 = EnableYearSeason ? typed(txtProCode9, ucProCode9) : txtProCode9.Text;
        // Unlike dec, decimal.Parse throws FormatException on non-blank text that is not a number.
        model.purchase_tax = txtPurchaseTax.Text.Trim() != "" ? decimal.Parse(txtPurchaseTax.Text.Trim()) : 0;
        model.sale_tax = dec(txtSaleTax);
        model.price = dec(txtPrice);
        model.sale_price = dec(txtSalePrice);
        model.base_price = dec(txtBasePrice);
        // The position in this array decides the field: the first box goes to base_price1 and the
        // eighth to base_price8.
        decimal[] bases = new[] { txtBasePrice1, txtBasePrice2, txtBasePrice3, txtBasePrice4, txtBasePrice5, txtBasePrice6, txtBasePrice7, txtBasePrice8 }.Select(dec).ToArray();
        model.base_price1 = bases[0];
        model.base_price2 = bases[1];
        model.base_price3 = bases[2];
        model.base_price4 = bases[3];
        model.base_price5 = bases[4];
        model.base_price6 = bases[5];
        model.base_price7 = bases[6];
        model.base_price8 = bases[7];
        model.vip_price = dec(txtVipPrice);
        model.vip_price2 = dec(txtVipPrice2);
        model.vip_price3 = dec(txtVipPrice3);
        model.vip_price4 = dec(txtVipPrice4);
        model.vip_price5 = dec(txtVipPrice5);
        model.scheme_price = dec(txtSchemePrice);
        model.sale_min_price = dec(txtSaleMinPrice);
        model.branch_price = flag(ckBranchPrice);
        model.base_sn_flag = flag(ckBaseSnFlag);
        model.change_price = flag(ckChangePrice);
        model.en_gift = flag(ckPresentPrice);
        // When combine_sta is "1" or "P", stock tracking is stored as "0" whatever ckStock shows.
        model.item_stock = model.combine_sta == "1" || model.combine_sta == "P" ? "0" : flag(ckStock);
        model.en_dis = flag(ckDiscount);
        model.vip_acc_flag = flag(ckPoint);
        model.stock_type = ddlListStockType.SelectedValue;
        model.dpfm_type = ddlListDpfmType.SelectedValue;
        model.return_rate = dec(txtRate);
        model.milkstage_no = ddMilkStage.SelectedValue;
        model.first_remind = dec(txtFirst_remind);
        model.second_remind = dec(txtSecond_remind);
        model.third_remind = dec(txtThird_remind);
        model.item_picture = upLoadImg.imgUrl;
    }

    /// <summary>
    /// 计重方式：0-普通，1-计重，2-计数
    /// </summary>
    private void initWeightInfo()
    {
        // Adds the three options only when the list is empty, so calling this again does not
        // duplicate them.
        if (ddlMeasureFlag.Items.Count == 0)
        {
            ddlMeasureFlag.Items.Add(new ListItem("普通", "0"));
            ddlMeasureFlag.Items.Add(new ListItem("计重", "1"));
            ddlMeasureFlag.Items.Add(new ListItem("计数", "2"));
        }
    }

    /// <summary>
    /// 已发生业务的混售成分商品不能改商品类型：改回原类型并提示
    /// </summary>
    private void checkIsOrNotModifyEleItemType()
    {
        // Reverts only when both are true: the selected type differs from the stored one, and
        // CheckBusiness reports activity for the item. A changed type on an item without activity
        // is left as chosen.
        string itemType = _objItemInfoBll.GetItemType(txtItemNo.Text.Trim()).Trim();
        if (itemType != ddlItemType.SelectedValue.Trim() && _objItemInfoBll.CheckBusiness(txtItemNo.Text.Trim()))
        {
            ddlItemType.SelectedValue = itemType;
            Alert("当前商品已发生业务,不允许修改商品类型！", this.Page);
        }
    }

    /// <summary>
    /// 新增：清空页面，取默认值
    /// </summary>
    private void NewToControl()
    {
        // Clearing hidItem and enabling the item number puts the page into add mode, the same
        // state CopyAdd sets.
        strTitle = "新增商品";
        hidItem.Value = "";
        txtItemNo.Enabled = true;
        foreach (TextBox box in new[] { txtItemNo, txtItemName, txtSubName, txtSubNo, txtHelpCode, txtItemSize, txtUnitNo, txtItemSupcust,
            txtProductArea, txtItemRemark, txtModiOper, txtModiDate })
        {
            box.Text = "";
        }
        txtItemCls.objNo.Text = txtBranch.objNo.Text = txtSupNo.objNo.Text = "";
        // Only resets the item type when the list has options.
        if (ddlItemType.Items.Count > 0)
        {
            ddlItemType.SelectedIndex = 0;
        }
        txtPoCycle.Text = "0";
        txtVipAccNum.Text = "0.00";
        txtValidDays.Text = "0.00";
        // A new item starts with price change, discount, gift and stock tracking on, and with
        // branch price and the serial flag off.
        ckChangePrice.Checked = ckDiscount.Checked = ckPresentPrice.Checked = ckStock.Checked = true;
        ckBranchPrice.Checked = ckBaseSnFlag.Checked = false;
        txtBuildMan.Text = GVar.OperName;
        txtBuildNo.Text = GVar.OperId;
        txtBuildDate.Text = PubClass.FormatDate(DateTime.Now);
        AddNewToControl();
    }

    /// <summary>
    /// 复制新增：保留载入的商品内容，清空货号，保存时新增
    /// </summary>
    private void CopyAdd()
    {
        strTitle = "复制商品";
        // The add and up/down buttons are disabled while a copy is being edited.
        cbxAdd.Enabled = false;
        btnUp.Enabled = false;
        btnDown.Enabled = false;
        txtItemNo.Text = "";
        txtItemNo.Enabled = true;
        txtBuildMan.Text = GVar.OperName;
        txtBuildNo.Text = GVar.OperId;
        txtBuildDate.Text = PubClass.FormatDate(DateTime.Now);
        txtModiOper.Text = "";
        txtModiDate.Text = "";
        hidItem.Value = "";
        // Price and margin boxes that may have been locked for the loaded item are enabled again
        // for the copy.
        foreach (TextBox box in new[] { txtPrice, txtSalePrice, txtBasePrice, txtVipPrice, txtSchemePrice, txtMlRate })
        {
            box.Enabled = true;
        }
    }

    /// <summary>
    /// 载入商品资料到页面，并绑定条码、供应商、门店价格
    /// </summary>
    protected void setOrderMessage(string strItemNO)
    {
        // An unknown item number returns at once and leaves the page as it was. Only the first
        // returned row is used.
        DataTable dt = _objItemInfoBll.GetItemInfoByItem(strItemNO);
        if (dt.Rows.Count == 0)
        {
            return;
        }
        DataRow dr = dt.Rows[0];
        // s gives an empty string for a column the table lacks, so a missing column blanks its
        // control instead of throwing. m passes the same text through PubClass.FormatPrice.
        Func<string, string> s = c => dt.Columns.Contains(c) ? dr[c].ToString().Trim() : string.Empty;
        Func<string, string> m = c => PubClass.FormatPrice(s(c));
        txtItemNo.Text = s("item_no");
        txtItemName.Text = s("item_name");
        txtSubName.Text = s("item_subname");
        txtSubNo.Text = s("item_subno");
        txtHelpCode.Text = s("item_rem");
        SetCode(txtItemCls, s("item_clsno"), s("item_clsname"));
        SetCode(txtBranch, s("item_brand"), s("brand_name"));
        SetCode(txtSupNo, s("main_supcust"), s("sup_name"));
        txtUnitNo.Text = s("unit_no");
        txtItemSize.Text = s("item_size");
        txtProductArea.Text = s("product_area");
        txtItemSupcust.Text = s("item_supcust");
        txtItemRemark.Text = s("memo");
        txtPoCycle.Text = s("po_cycle");
        txtValidDays.Text = s("valid_days");
        txtVipAccNum.Text = s("vip_acc_num");
        txtPurchaseSpec.Text = s("purchase_spec");
        txtCombRate.Text = s("sup_ly_rate");
        txtPurchaseTax.Text = s("purchase_tax");
        txtSaleTax.Text = s("sale_tax");
        txtFirst_remind.Text = s("first_remind");
        txtSecond_remind.Text = s("second_remind");
        txtThird_remind.Text = s("third_remind");
        SelectValue(ddlItemType, s("combine_sta"));
        SelectValue(ddlMeasureFlag, s("measure_flag"));
        SelectValue(ddlSaleFlag, s("sale_flag"));
        SelectValue(ddlListStockType, s("stock_type"));
        SelectValue(ddlListDpfmType, s("dpfm_type"));
        SelectValue(ddMilkStage, s("milkstage_no"));
        txtPrice.Text = m("price");
        txtSalePrice.Text = m("sale_price");
        txtBasePrice.Text = m("base_price");
        txtVipPrice.Text = m("vip_price");
        txtSaleMinPrice.Text = m("sale_min_price");
        txtSchemePrice.Text = m("scheme_price");
        txtRate.Text = m("return_rate");
        // The suffix is the index plus 2: index 0 reads "vip_price2" and index 3 reads
        // "vip_price5".
        TextBox[] vips = { txtVipPrice2, txtVipPrice3, txtVipPrice4, txtVipPrice5 };
        for (int i = 0; i < vips.Length; i++)
        {
            vips[i].Text = m("vip_price" + (i + 2));
        }
        TextBox[] bases = { txtBasePrice1, txtBasePrice2, txtBasePrice3, txtBasePrice4, txtBasePrice5, txtBasePrice6, txtBasePrice7, txtBasePrice8 };
        // The suffix is the index plus 1, so the boxes read base_price1 to base_price8.
        for (int i = 0; i < bases.Length; i++)
        {
            bases[i].Text = m("base_price" + (i + 1));
        }
        Controls_UCBaseCode[] pros = { txtProCode1, txtProCode2, txtProCode3, txtProCode4, txtProCode5, txtProCode6 };
        for (int i = 0; i < pros.Length; i++)
        {
            pros[i].objNo.Text = s("pro_code" + (i + 1));
        }
        txtProCode7.Text = s("pro_code7");
        txtProCode8.Text = s("pro_code8");
        txtProCode9.Text = s("pro_code9");
        // Stock stays ticked for any value other than "0", an empty or missing column included.
        // The flags below need exactly "1" to be ticked.
        ckStock.Checked = s("item_stock") != "0";
        ckChangePrice.Checked = s("change_price") == "1";
        ckDiscount.Checked = s("en_dis") == "1";
        ckPresentPrice.Checked = s("en_gift") == "1";
        ckBaseSnFlag.Checked = s("base_sn_flag") == "1";
        ckBranchPrice.Checked = s("branch_price") == "1";
        upLoadImg.imgUrl = s("item_picture");
        txtBuildNo.Text = s("oper_id");
        // The date is formatted only when the column is non-empty; the raw cell is converted, not
        // the trimmed text.
        txtBuildDate.Text = s("build_date").Length > 0 ? PubClass.FormatDate(Convert.ToDateTime(dr["build_date"])) : "";
        txtModiOper.Text = s("modify_oper_id");
        txtModiDate.Text = s("modify_date").Length > 0 ? PubClass.FormatDate(Convert.ToDateTime(dr["modify_date"])) : "";
        BindBarcodeList(strItemNO);
        BindSupList(strItemNO);
        // Has to run after BindSupList so that the snapshot holds the suppliers as loaded, which
        // the save compares against.
        dtSupStar = gvSupList.DtSource;
        BindBranchList(strItemNO);
    }

    /// <summary>
    /// The picker shows "[no]name": for example no "01" and name "Food" give "[01]Food". A blank
    /// code shows nothing, even when a name is present.
    /// </summary>
    private static void SetCode(Controls_UCBaseCode code, string no, string name)
    {
        code.objNo.Text = no;
        code.objName.Text = name;
        code.objTextShow.Text = no.Length > 0 ? string.Format("[{0}]{1}", no, name) : string.Empty;
    }

    /// <summary>
    /// A value that is not in the list leaves the current selection unchanged. Setting
    /// SelectedValue to a missing value would throw ArgumentOutOfRangeException.
    /// </summary>
    private static void SelectValue(ListControl list, string value)
    {
        if (list.Items.FindByValue(value) != null)
        {
            list.SelectedValue = value;
        }
    }
}
