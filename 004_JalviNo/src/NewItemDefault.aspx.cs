/*
 * Edits the default values for new items, stored as one item setup row whose item number is
 * "default". On first load GetData copies that row's columns into the form. btnInsert_Click builds
 * a new entity from the form and checks that the chosen class, supplier and brand exist. It then
 * updates the row, or inserts it if absent. Item type 1 forces stock management to 0 and disables
 * it, both when loading and when the type changes.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.DAL;

/// <summary>
/// 新品默认值设置
/// </summary>
public partial class ProCode_Bas_NewItemDefault : BasePage
{
    private static string strTitle;
    private BDItemSetupBll _bdSetup = new BDItemSetupBll();//数据访问类
    private BDItemInfoBll _objItemInfoBll = new BDItemInfoBll();
    /// <summary>
    /// These controls are declared here rather than in the designer part. ASP.NET binds them by
    /// field name, so each must match a control id in the page markup.
    /// </summary>
    protected Controls_UCBaseCode txtItemCls;//类别
    protected Controls_UCBaseCode txtSupNo;//供应商
    protected TextBox txtSubName;//商品简名
    protected TextBox txtHelpCode;//拼音代码
    protected TextBox txtUnitNo;//单位
    protected TextBox txtItemSize;
    protected Controls_UCBaseCode txtBranch;//品牌
    protected DropDownList ddlItemType;  //货品类型
    protected TextBox txtPrice;           //成本价
    protected TextBox txtSalePrice;       //零售价
    protected TextBox txtBasePrice;       //进价
    protected TextBox txtSaleMinPrice;    //最低限价
    protected TextBox txtVipPrice;        //会员价
    protected TextBox txtSchemePrice;     //方案价
    protected TextBox txtPurchaseTax;    //进项税
    protected TextBox txtSaleTax;         //销项税
    protected DropDownList ddlListDpfmType;//打印类型
    protected TextBox txtRate;            //允许退货率
    protected TextBox txtPoCycle;         //订货周期
    protected RadioButtonList rdoStock;   //库存管理
    protected RadioButtonList rdoChangePrice; //改价标志
    protected RadioButtonList rdoPoint;   //积分标记
    protected RadioButtonList rdoBranchPrice;//厂商控价

    protected RadioButtonList rdoDiscount;//允许折扣
    protected RadioButtonList rdoPurchase;//是否订货
    protected RadioButtonList rdoPosgive;//允许POS赠送

    protected RadioButtonList rdoPromotionFlag;//促销积值卡商品标记

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Pressing Enter while the save button has focus clicks it through jQuery, by its
            // client id.
            btnSave.Attributes.Add("onkeydown", "if(event.keyCode==13){$('#" + btnSave.ClientID + "').click();}");
            //部分门店才显示自动转货
            if (PubClass.GetSystemValue("ItemType_combine_sta").Equals("1"))
            {
                // The type with value 4 is added to the list only when system setting
                // ItemType_combine_sta is 1.
                ddlItemType.Items.Add(new ListItem("自动转货", "4"));
            }

           GetData();
        }
        Page.Title = "新品默认值";
    }

    public void GetData()
    {
        // With no default row, nothing is filled and the form keeps its markup values.
        if (_bdSetup.Exists("default"))
        {
            DataTable dt = _bdSetup.Select();
            // Select returns every setup row, and the default one is picked out by its item
            // number.
            DataRow[] dr = dt.Select(" item_no='default'");
            if (dr != null && dr.Length > 0)
            {
                txtItemCls.objNo.Text = dr[0]["item_clsno"].ToString().Trim();
                txtBranch.objNo.Text = dr[0]["item_brand"].ToString().Trim();
                txtBranch.objName.Text = dr[0]["item_brandname"].ToString().Trim();
                // A stored type value missing from the list makes SelectedValue throw. The catch
                // then skips the rest of this block and leaves the stock radio as it was.
                try
                {
                    // ToString never yields null here, so only the empty test matters. An empty
                    // type selects the first option.
                    if (dr[0]["combine_sta"].ToString() == "" || dr[0]["combine_sta"].ToString() == null)
                    {
                        ddlItemType.SelectedIndex = 0;
                    }
                    else
                    {
                        // A stored type of 4 gets its option added even when the system setting
                        // left it out, because SelectedValue throws for a value not in the list.
                        // Contains matches an item with the same text and value.
                        if (dt.Rows[0]["combine_sta"].ToString() == "4" &&
                            !ddlItemType.Items.Contains(new ListItem("自动转货", "4")))
                        {
                            ddlItemType.Items.Add(new ListItem("自动转货", "4"));
                        }
                        ddlItemType.SelectedValue = dr[0]["combine_sta"].ToString();
                    }
                    // Type 1 sets stock to 0 and disables the choice; any other type sets 1 and
                    // enables it. The stored item_stock value read further down then overrides the
                    // selection, but not the enabled state.
                    if (ddlItemType.SelectedValue.Trim() == "1")
                    {
                        rdoStock.SelectedValue = "0";
                        rdoStock.Enabled = false;
                    }
                    else
                    {
                        rdoStock.SelectedValue = "1";
                        rdoStock.Enabled = true;
                    }
                }
                catch (Exception) { }
                txtSubName.Text = dr[0]["item_subname"].ToString();
                txtHelpCode.Text = dr[0]["item_rem"].ToString();
                txtUnitNo.Text = dr[0]["unit_no"].ToString().Trim();
                txtItemSize.Text = dr[0]["item_size"].ToString().Trim();
                txtSupNo.objNo.Text = dr[0]["main_supcust"].ToString().Trim();

                txtPurchaseTax.Text = PubClass.FormatRate(dr[0]["purchase_tax"].ToString());
                txtSaleTax.Text = PubClass.FormatRate(dr[0]["sale_tax"].ToString());

                txtPrice.Text = PubClass.FormatPrice(dr[0]["price"].ToString().Trim());
                txtSalePrice.Text = PubClass.FormatPrice(dr[0]["sale_price"].ToString().Trim());
                txtBasePrice.Text = PubClass.FormatPrice(dr[0]["base_price"].ToString().Trim());
                txtVipPrice.Text = PubClass.FormatPrice(dr[0]["vip_price"].ToString());
                txtPoCycle.Text = PubClass.FormatPrice(dr[0]["po_cycle"].ToString());
                txtSaleMinPrice.Text = PubClass.FormatPrice(dr[0]["sale_min_price"].ToString());
                txtSchemePrice.Text = PubClass.FormatPrice(dr[0]["trans_price"].ToString());

                // These selections take the stored values directly. A value not among a list's
                // items throws, and this part has no catch.
                rdoStock.SelectedValue = dr[0]["item_stock"].ToString().Trim();
                rdoPurchase.SelectedValue = dr[0]["status"].ToString().Trim();
                rdoDiscount.SelectedValue = dr[0]["en_dis"].ToString().Trim();
                rdoPoint.SelectedValue = dr[0]["vip_acc_flag"].ToString().Trim();
                rdoBranchPrice.SelectedValue = dr[0]["branch_price"].ToString().Trim();
                rdoChangePrice.SelectedValue = dr[0]["change_price"].ToString().Trim();
                // promote_flag is read only when the column exists. Y maps to radio value 1 and
                // anything else to 0.
                if (dt.Columns.Contains("promote_flag"))
                {
                    rdoPromotionFlag.SelectedValue = dr[0]["promote_flag"].ToString().Trim().Equals("Y") ? "1" : "0";
                }
                rdoPosgive.SelectedValue = dr[0]["en_gift"].ToString().Trim();
                ddlListDpfmType.SelectedValue = dr[0]["dpfm_type"].ToString().Trim();
                txtRate.Text = PubClass.FormatRate(dr[0]["return_rate"].ToString());
            }
        }
    }

    /// <summary>
    /// Same rule as in GetData: type 1 means stock 0 and locked, and any other type means stock 1
    /// and editable.
    /// </summary>
    protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlItemType.SelectedValue.Trim() == "1")
        {
            rdoStock.SelectedValue = "0";
            rdoStock.Enabled = false;
        }
        else
        {
            rdoStock.SelectedValue = "1";
            rdoStock.Enabled = true;
        }
    }

    protected void btnDefault_Click(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// The key, sub number and name are fixed, so the saved row is always the one GetData finds by
    /// item number default.
    /// </summary>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        //保存商品信息
        t_bd_item_setup entity = new t_bd_item_setup();
        entity.item_no = "default";
        entity.item_subno = "0";
        entity.item_name = "商品默认值设置，不要删除";
        entity.item_subname = "";
        // Class and brand codes are uppercased before being checked and stored. An empty code is
        // stored as empty and skips its existence check below.
        entity.item_clsno = (!String.IsNullOrEmpty(txtItemCls.objNo.Text.Trim())) ? txtItemCls.objNo.Text.Trim().ToUpper() : "";
        entity.item_brand = (!String.IsNullOrEmpty(txtBranch.objNo.Text.Trim())) ? txtBranch.objNo.Text.Trim().ToUpper() : "";
        entity.item_brandname = txtBranch.objName.Text.Trim();

        entity.combine_sta = ddlItemType.SelectedValue.Trim();

        //基本信息
        entity.item_subname = txtSubName.Text.Trim();
        entity.item_rem = txtHelpCode.Text.Trim();
        entity.unit_no = txtUnitNo.Text.Trim();
        entity.item_size = txtItemSize.Text.Trim();
        entity.main_supcust = txtSupNo.objNo.Text.Trim();

        // Blank numeric boxes become 0. Purchase tax text is converted with Convert.ToDecimal and
        // the other amounts through TryDec.
        entity.purchase_tax = String.IsNullOrEmpty(txtPurchaseTax.Text.Trim()) ? 0 : Convert.ToDecimal(txtPurchaseTax.Text.Trim());
        entity.sale_tax = String.IsNullOrEmpty(txtSaleTax.Text.Trim()) ? 0 : txtSaleTax.Text.TryDec();

        entity.price = String.IsNullOrEmpty(txtPrice.Text.Trim()) ? 0 : txtPrice.Text.TryDec();
        entity.sale_price = String.IsNullOrEmpty(txtSalePrice.Text.Trim()) ? 0 : txtSalePrice.Text.TryDec();
        entity.base_price = String.IsNullOrEmpty(txtBasePrice.Text.Trim()) ? 0 : txtBasePrice.Text.TryDec();
        entity.vip_price = String.IsNullOrEmpty(txtVipPrice.Text.Trim()) ? 0 : txtVipPrice.Text.TryDec();
        entity.po_cycle = Convert.ToInt32(String.IsNullOrEmpty(txtPoCycle.Text.Trim()) ? 0 : txtPoCycle.Text.Trim().TryInt());
        entity.sale_min_price = String.IsNullOrEmpty(txtSaleMinPrice.Text.Trim()) ? 0 : txtSaleMinPrice.Text.Trim().TryDec();
        entity.trans_price = String.IsNullOrEmpty(txtSchemePrice.Text.Trim()) ? 0 : txtSchemePrice.Text.Trim().TryDec();

        entity.item_stock = rdoStock.SelectedValue.Trim();
        entity.branch_price = rdoBranchPrice.SelectedValue.Trim();
        entity.change_price = rdoChangePrice.SelectedValue.Trim();
        // Radio value 1 is stored as Y and anything else as N, the reverse of the mapping used
        // when loading.
        entity.promote_flag = rdoPromotionFlag.SelectedValue.Trim().Equals("1") ? "Y" : "N";
        entity.vip_acc_flag = rdoPoint.SelectedValue.Trim();
        entity.en_dis = rdoDiscount.SelectedValue.Trim();
        entity.status = rdoPurchase.SelectedValue.Trim();
        entity.en_gift = rdoPosgive.SelectedValue.Trim();
        entity.dpfm_type = ddlListDpfmType.SelectedValue;
        if (String.IsNullOrEmpty(txtRate.Text))
        {
            entity.return_rate = 0;
        }
        else
        {
            entity.return_rate = txtRate.Text.TryDec();
        }

        // Each non-empty code must exist: the class with second argument 0, the supplier with S,
        // and the brand by code alone. The first one not found raises an alert and stops the save.
        BDItemClsBll bllItemCls = new BDItemClsBll();
        if (!String.IsNullOrEmpty(entity.item_clsno))
        {
            if (!bllItemCls.Exists(entity.item_clsno, "0"))
            {
                Alert("类别不存在，请重新选择!", this.Page);
                return;
            }
        }
        BDSupcustInfoBll bllSup = new BDSupcustInfoBll();
        if (!String.IsNullOrEmpty(entity.main_supcust))
        {
            if (!bllSup.Exists(entity.main_supcust, "S"))
            {
                Alert("供应商不存在，请重新选择!", this.Page);
                return;
            }
        }
        BDItemBrandBll bllBrand = new BDItemBrandBll();
        if (!String.IsNullOrEmpty(entity.item_brand))
        {
            if (!bllBrand.Exists(entity.item_brand))
            {
                Alert("品牌不存在，请重新选择!", this.Page);
                return;
            }
        }
        int iret = 0;
        // The default row is updated if it exists and inserted otherwise. Only a positive count
        // shows the success alert; a count of zero shows nothing.
        if (_bdSetup.Exists("default"))
        {
            iret = _bdSetup.Update(entity);
        }
        else
        {
            iret = _bdSetup.Insert(entity);
        }
        if (iret > 0)
        {
            Alert("保存成功!", this.Page);
        }
    }

}
