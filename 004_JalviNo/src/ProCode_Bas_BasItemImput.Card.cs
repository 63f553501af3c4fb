using System;
using System.Data;
using System.Web.UI.WebControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;

/// <summary>
/// 商品信息：页面与商品资料（model）之间的取值、赋值
/// </summary>
public partial class ProCode_Bas_BasItemImput
{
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
        get { return ViewState["dtSupStar"] as DataTable; }
        set { ViewState["dtSupStar"] = value; }
    }

    private void ControlToModel()
    {
        model.item_no = txtItemNo.Text.Trim();
        model.item_name = txtItemName.Text.Trim();
        model.item_subname = txtSubName.Text.Trim();

        // With bi_sub_have_set on, an empty subno is stored as "0", the placeholder that the
        // duplicate check skips.
        if (PubClass.GetSystemValue("bi_sub_have_set") != "1")
        {
            model.item_subno = txtSubNo.Text.Trim();
        }
        else
        {
            if (txtSubNo.Text.Trim() == "")
            {
                model.item_subno = "0";
            }
            else
            {
                model.item_subno = txtSubNo.Text.Trim();
            }
        }
        model.item_rem = txtHelpCode.Text.Trim();
        model.item_clsno = txtItemCls.objNo.Text.Trim().ToUpper();
        model.item_brand = txtBranch.objNo.Text.Trim().ToUpper();
        switch (txtSupFlag.Text.Trim())
        {
            case "购销":
                model.item_sup_flag = "A";
                break;
            case "代销":
                model.item_sup_flag = "B";
                break;
            case "联营":
                model.item_sup_flag = "C";
                break;
            case "租赁":
                model.item_sup_flag = "D"; break;
            // Rate consignment is stored as "B", the same code as plain consignment. It is told
            // apart only by its rate.
            case "扣率代销":
                model.item_sup_flag = "B";
                break;
            default:
                model.item_sup_flag = "A";
                break;
        }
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
        if (txtBuildDate.Text.Trim() == "")
        {
            model.build_date = DateTime.Now;
        }
        else
        {
            // Throws on a date that cannot be parsed. In btnSave_Click this is caught by the
            // surrounding try.
            model.build_date = Convert.ToDateTime(txtBuildDate.Text.Trim());
        }
        // The creator is kept only when the builder shown on screen is someone else. Otherwise the
        // current operator is written.
        if (txtBuildMan.Text.Trim() == "" || txtBuildMan.Text.Trim() == GVar.OperName)
        {
            model.oper_id = GVar.OperId;
        }
        else
        {
            model.oper_id = txtBuildNo.Text.Trim();
        }
        model.unit_no = txtUnitNo.Text.Trim();
        model.pro_code1 = txtProCode1.objNo.Text;
        model.pro_code2 = txtProCode2.objNo.Text;
        model.pro_code3 = txtProCode3.objNo.Text;
        model.pro_code4 = txtProCode4.objNo.Text;
        model.pro_code5 = txtProCode5.objNo.Text;
        model.pro_code6 = txtProCode6.objNo.Text;
        // For code 7, text typed into the free-text box wins over the picker. The picker stores
        // the code name, not the id.
        if (txtProCode7.Visible && !String.IsNullOrWhiteSpace(txtProCode7.Text))
        {
            model.pro_code7 = txtProCode7.Text.Trim();
        }
        else
        {
            model.pro_code7 = ucProCode7.objName.Text;
        }
        // With year/season on, codes 8 and 9 follow the same rule as code 7. With it off, only the
        // text boxes are read.
        if (EnableYearSeason)
        {
            if (txtProCode8.Visible && !String.IsNullOrWhiteSpace(txtProCode8.Text))
            {
                model.pro_code8 = txtProCode8.Text.Trim();
            }
            else
            {
                model.pro_code8 = ucProCode8.objName.Text;
            }
            if (txtProCode9.Visible && !String.IsNullOrWhiteSpace(txtProCode9.Text))
            {
                model.pro_code9 = txtProCode9.Text.Trim();
            }
            else
            {
                model.pro_code9 = ucProCode9.objName.Text;
            }
        }
        else
        {
            // 自动生成
            model.pro_code8 = txtProCode8.Text;
            model.pro_code9 = txtProCode9.Text;
        }
        // decimal.Parse throws on text that is not numeric, where the other fields fall back to
        // TryDec.
        model.purchase_tax = txtPurchaseTax.Text.Trim() != "" ? decimal.Parse(txtPurchaseTax.Text.Trim()) : 0;
        model.sale_tax = txtSaleTax.Text.Trim() != "" ? SIString.TryDec(txtSaleTax.Text) : 0;
        model.price = txtPrice.Text.Trim() != "" ? SIString.TryDec(txtPrice.Text) : 0;
        model.sale_price = txtSalePrice.Text.Trim() != "" ? SIString.TryDec(txtSalePrice.Text) : 0;
        model.base_price = txtBasePrice.Text.Trim() != "" ? SIString.TryDec(txtBasePrice.Text) : 0;
        model.base_price1 = txtBasePrice1.Text.Trim() != "" ? SIString.TryDec(txtBasePrice1.Text) : 0;
        model.base_price2 = txtBasePrice2.Text.Trim() != "" ? SIString.TryDec(txtBasePrice2.Text) : 0;
        model.base_price3 = txtBasePrice3.Text.Trim() != "" ? SIString.TryDec(txtBasePrice3.Text) : 0;
        model.base_price4 = txtBasePrice4.Text.Trim() != "" ? SIString.TryDec(txtBasePrice4.Text) : 0;
        model.base_price5 = txtBasePrice5.Text.Trim() != "" ? SIString.TryDec(txtBasePrice5.Text) : 0;
        model.base_price6 = txtBasePrice6.Text.Trim() != "" ? SIString.TryDec(txtBasePrice6.Text) : 0;
        model.base_price7 = txtBasePrice7.Text.Trim() != "" ? SIString.TryDec(txtBasePrice7.Text) : 0;
        model.base_price8 = txtBasePrice8.Text.Trim() != "" ? SIString.TryDec(txtBasePrice8.Text) : 0;
        model.vip_price = txtVipPrice.Text.Trim() != "" ? SIString.TryDec(txtVipPrice.Text) : 0;
        model.vip_price2 = txtVipPrice2.Text.Trim() != "" ? SIString.TryDec(txtVipPrice2.Text) : 0;
        model.vip_price3 = txtVipPrice3.Text.Trim() != "" ? SIString.TryDec(txtVipPrice3.Text) : 0;
        model.vip_price4 = txtVipPrice4.Text.Trim() != "" ? SIString.TryDec(txtVipPrice4.Text) : 0;
        model.vip_price5 = txtVipPrice5.Text.Trim() != "" ? SIString.TryDec(txtVipPrice5.Text) : 0;
        model.scheme_price = txtSchemePrice.Text.Trim() != "" ? SIString.TryDec(txtSchemePrice.Text.Trim()) : 0;
        model.sale_min_price = txtSaleMinPrice.Text.Trim() != "" ? SIString.TryDec(txtSaleMinPrice.Text.Trim()) : 0;
        if (ckBranchPrice.Checked)
        {
            model.branch_price = "1";
        }
        else
        {
            model.branch_price = "0";
        }
        if (ckBaseSnFlag.Checked)
        {
            model.base_sn_flag = "1";
        }
        else
        {
            model.base_sn_flag = "0";
        }
        if (ckChangePrice.Checked)
        {
            model.change_price = "1";
        }
        else
        {
            model.change_price = "0";
        }
        if (ckPresentPrice.Checked)
        {
            model.en_gift = "1";
        }
        else
        {
            model.en_gift = "0";
        }
        if (ckStock.Checked)
        {
            model.item_stock = "1";
        }
        else
        {
            model.item_stock = "0";
        }
        // Bundle and auto-process items never manage stock, whatever the checkbox says.
        if (model.combine_sta == "1" || model.combine_sta == "P")
        {
            model.item_stock = "0";
        }
        if (ckDiscount.Checked)
        {
            model.en_dis = "1";
        }
        else
        {
            model.en_dis = "0";
        }
        if (ckPoint.Checked)
        {
            model.vip_acc_flag = "1";
        }
        else
        {
            model.vip_acc_flag = "0";
        }
        model.stock_type = ddlListStockType.SelectedValue;
        model.dpfm_type = ddlListDpfmType.SelectedValue;
        if(string.IsNullOrEmpty(txtRate.Text)){
            model.return_rate = 0;
        }
        else {
            model.return_rate = SIString.TryDec(txtRate.Text);
        }
        model.product_area = txtProductArea.Text.Trim();
        model.item_picture = upLoadImg.imgUrl;
    }

    protected void gvList_Bind()
    {
    }


    /// <summary>
    /// 计重方式：0-普通，1-计重，2-计数
    /// </summary>
    private void initWeightInfo()
    {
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
        strTitle = "新增商品";
        hidItem.Value = "";
        txtItemNo.Enabled = true;
        foreach (TextBox box in new[] { txtItemNo, txtItemName, txtSubName, txtSubNo, txtHelpCode, txtItemSize, txtUnitNo, txtItemSupcust,
            txtProductArea, txtItemRemark, txtModiOper, txtModiDate })
        {
            box.Text = "";
        }
        txtItemCls.objNo.Text = txtBranch.objNo.Text = txtSupNo.objNo.Text = "";
        if (ddlItemType.Items.Count > 0)
        {
            ddlItemType.SelectedIndex = 0;
        }
        txtPoCycle.Text = "0";
        txtVipAccNum.Text = "0.00";
        txtValidDays.Text = "0.00";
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
        DataTable dt = _objItemInfoBll.GetItemInfoByItem(strItemNO);
        if (dt.Rows.Count == 0)
        {
            return;
        }
        DataRow dr = dt.Rows[0];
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
        TextBox[] vips = { txtVipPrice2, txtVipPrice3, txtVipPrice4, txtVipPrice5 };
        for (int i = 0; i < vips.Length; i++)
        {
            vips[i].Text = m("vip_price" + (i + 2));
        }
        TextBox[] bases = { txtBasePrice1, txtBasePrice2, txtBasePrice3, txtBasePrice4, txtBasePrice5, txtBasePrice6, txtBasePrice7, txtBasePrice8 };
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
        ckStock.Checked = s("item_stock") != "0";
        ckChangePrice.Checked = s("change_price") == "1";
        ckDiscount.Checked = s("en_dis") == "1";
        ckPresentPrice.Checked = s("en_gift") == "1";
        ckBaseSnFlag.Checked = s("base_sn_flag") == "1";
        ckBranchPrice.Checked = s("branch_price") == "1";
        upLoadImg.imgUrl = s("item_picture");
        txtBuildNo.Text = s("oper_id");
        txtBuildDate.Text = s("build_date").Length > 0 ? PubClass.FormatDate(Convert.ToDateTime(dr["build_date"])) : "";
        txtModiOper.Text = s("modify_oper_id");
        txtModiDate.Text = s("modify_date").Length > 0 ? PubClass.FormatDate(Convert.ToDateTime(dr["modify_date"])) : "";
        BindBarcodeList(strItemNO);
        BindSupList(strItemNO);
        dtSupStar = gvSupList.DtSource;
        BindBranchList(strItemNO);
    }

    private static void SetCode(Controls_UCBaseCode code, string no, string name)
    {
        code.objNo.Text = no;
        code.objName.Text = name;
        code.objTextShow.Text = no.Length > 0 ? string.Format("[{0}]{1}", no, name) : string.Empty;
    }

    private static void SelectValue(ListControl list, string value)
    {
        if (list.Items.FindByValue(value) != null)
        {
            list.SelectedValue = value;
        }
    }
}
