/*
 * Reads and writes the system-wide settings behind an ASP.NET Web Forms admin page, using
 * PubClass.GetSystemValue and SetSystemValue string keys. On the first request Page_Load attaches
 * client-side checks, fills the format dropdowns with ShowFormat, and then loads the stored values
 * into the controls with Show. ShowFormat must run before Show, because Show selects dropdown
 * values that must already exist as items. Saving goes through btnSave_Click, which validates the
 * input and then calls Save; Save writes each setting back, mostly as "0"/"1" flags, and logs most
 * changes through GetOperLog. SetDefault overwrites a fixed subset of keys and then reruns Show to
 * refresh the form.
 */
using System;
using System.Web.UI;
using JalviNo.CalteNo.Domain;
using JalviNo.CalteNo.Domain.Admin.Implement;


public partial class ProCode_Adm_SystemSetting : BasePage
{
    /// <summary>
    /// Menu lookup used only by Show, to decide whether the week-settlement row is displayed (menu
    /// code "D503").
    /// </summary>
    private EVMETOR.ISHOP4.BLL.SYSMenuBll _sysMenuBll = new EVMETOR.ISHOP4.BLL.SYSMenuBll();
    /// <summary>
    /// Brand queries consulted by Save to decide whether the "brand_one_level_6bit" switch may
    /// change in either direction.
    /// </summary>
    private EVMETOR.ISHOP4.BLL.BDItemBrandBll _brandBLL = new EVMETOR.ISHOP4.BLL.BDItemBrandBll();
    /// <summary>
    /// Settings service; Show reads the sheet first-valid-batch flag from it instead of from
    /// PubClass.
    /// </summary>
    private JalviNo.CalteNo.Domain.Admin.Contract.ISysSettingService _sysSettingService = new SysSettingService();
    #region  Page_Load
    /// <summary>
    /// Values are loaded only on the first request, so postbacks keep what the user has edited in
    /// view state instead of reloading stored values over it. The layout script is registered on
    /// every request, postbacks included.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Order matters: ShowFormat creates the dropdown items that Show later selects by value,
        // so swapping these two calls would make the format selections fail inside Show.
        if (!Page.IsPostBack)
        {
            SaveCheck();
            ShowFormat();
            Show();
        }
        BasePage.RegisterJs("SetDivHegith(0, '', 'divQuery',50);" + "$('#divTree').height(window.screen.availHeight-window.screenTop - 80);", this.Page);
    }
    #endregion

    #region  btnSave_Click  保存
    /// <summary>
    /// Validates input, then delegates to Save; any exception thrown by Save is turned into an
    /// alert carrying the exception message.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            // TryInt returns -1 for text that does not parse, so blank or non-numeric input is
            // rejected, as is any negative number. "0" passes. Example: "abc" gives -1, an alert
            // is shown and nothing is saved; "45" passes.
            if (EVMETOR.Common.SIString.TryInt(txtSheetDate.Text.Trim(), -1) < 0)
            {
                BasePage.Alert("单据查询默认日期跨度(天)不正确", this.Page);
                return;
            }
            if (EVMETOR.Common.SIString.TryInt(txtReportDate.Text.Trim(), -1) < 0)
            {
                BasePage.Alert("报表查询默认日期跨度(天)不正确", this.Page);
                return;
            }
            // Turning year/season on is refused only when all three conditions hold: the Y radio
            // is checked, ExistsItemProCode8Or9 returns true, and the stored key still reads as
            // the "NONE" fallback. Save's own gate on this key is the exact negation of this
            // condition.
            if (this.rdoFeatureYearSeasonY.Checked && PubClass.ExistsItemProCode8Or9() && "NONE".Equals(PubClass.GetSystemValue(SystemKeyConstants.FeatureYearSeason, "NONE")))
            {
                BasePage.Alert("当前版本不支持启用年份季节功能，请联系当地服务商。", this.Page);
                return;
            }
            // Save writes keys one by one. If it throws partway, the keys written before the
            // exception remain stored, because this handler does not undo them.
            Save();
            // The brand check inside Save only alerts and skips that one key without throwing, so
            // this success alert is also shown after such a refusal.
            BasePage.Alert("保存成功！", this.Page);
        }
        catch (Exception ex)
        {
            BasePage.Alert("保存失败！" + "\n" + ex.Message, this.Page);
        }
    }
    #endregion

    #region  btnDefault_Click  还原默认
    /// <summary>
    /// SetDefault catches and reports its own errors, so this handler needs no try block.
    /// </summary>
    protected void btnDefault_Click(object sender, EventArgs e)
    {
        SetDefault();
    }
    #endregion

    #region  SaveCheck  判断是否为数字
    /// <summary>
    /// Attaches the client-side onblur check to both day-span boxes. The server-side TryInt checks
    /// in btnSave_Click still apply, because the client check runs only when a box loses focus.
    /// </summary>
    public void SaveCheck()
    {
        this.txtSheetDate.Attributes.Add("onblur", "checkObject(this,2)");
        this.txtReportDate.Attributes.Add("onblur", "checkObject(this,2)");
    }
    #endregion

    #region  Show  展示数据
    /// <summary>
    /// Copies each stored setting into its controls. Two reading styles appear here: keys compared
    /// with "0" select Y for any other value, and keys compared with "1" select Y only for exactly
    /// "1". Each paired radio is set explicitly on both sides, so exactly one is checked.
    /// </summary>
    private void Show()
    {
        try
        {
            // These first lookups pass no default, so whatever GetSystemValue returns for a
            // missing key decides the radio; any value other than "0" selects Y.
            if (PubClass.GetSystemValue("connect_sissweb").Equals("0"))
            {
                rdoEvmetorOnlineN.Checked = true; rdoEvmetorOnlineY.Checked = false;
            }
            else
            {
                rdoEvmetorOnlineY.Checked = true; rdoEvmetorOnlineN.Checked = false;
            }
            if (PubClass.GetSystemValue("adm_no_msgRemind").Equals("0"))
            {
                rdoAdmNoMsgN.Checked = true; rdoAdmNoMsgY.Checked = false;
            }
            else
            {
                rdoAdmNoMsgN.Checked = false; rdoAdmNoMsgY.Checked = true;
            }
            if (PubClass.GetSystemValue("adm_no_sheetRemind").Equals("0"))
            {
                rdoAdmNoSheetN.Checked = true; rdoAdmNoSheetY.Checked = false;
            }
            else
            {
                rdoAdmNoSheetN.Checked = false; rdoAdmNoSheetY.Checked = true;
            }
            if (PubClass.GetSystemValue("price_data_grant", "0").Equals("0"))
            {
                rdoGrantN.Checked = true; rdoGrantY.Checked = false;
            }
            else
            {
                rdoGrantN.Checked = false; rdoGrantY.Checked = true;
            }
            if (PubClass.GetSystemValue("item_batch", "0").Equals("0"))
            {
                rdoBatchN.Checked = true; rdoBatchY.Checked = false;
            }
            else
            {
                rdoBatchY.Checked = true; rdoBatchN.Checked = false;
            }

            // N is derived as the complement of Y, so exactly one of the pair ends up checked.
            rdoSheetFirstValibaleBatchY.Checked = _sysSettingService.SheetFirstValibaleBatch();
            rdoSheetFirstValibaleBatchN.Checked = !rdoSheetFirstValibaleBatchY.Checked;

            if (PubClass.GetSystemValue("brand_one_level_6bit", "0").Equals("0"))
            {
                rdoBrandNoN.Checked = true; rdoBrandNoY.Checked = false;
            }
            else
            {
                rdoBrandNoY.Checked = true; rdoBrandNoN.Checked = false;
            }
            if (PubClass.GetSystemValue("Prompt_MonthSettle").Equals("0"))
            {
                rdoMonthSettleN.Checked = true; rdoMonthSettleY.Checked = false;
            }
            else
            {
                rdoMonthSettleY.Checked = true; rdoMonthSettleN.Checked = false;
            }
            // Even with "30" as the default argument, a stored value that comes back empty still
            // falls back to 30 here.
            this.txtSheetDate.Text = PubClass.GetSystemValue("Query_Day", "30");
            if (this.txtSheetDate.Text == "")
            {
                this.txtSheetDate.Text = "30";
            }
            this.txtReportDate.Text = PubClass.GetSystemValue("Report_Query_day", "30");
            if (this.txtReportDate.Text == "")
            {
                this.txtReportDate.Text = "30";
            }
            // Only an exact "1" selects Y; a missing, blank or other value selects N.
            if (PubClass.GetSystemValue("gx_dp_cp").Equals("1"))
            {
            rdoDPN.Checked = false; rdoDPY.Checked = true;
            }
            else
            {
            rdoDPN.Checked = true; rdoDPY.Checked = false;
            }
            if (PubClass.GetSystemValue("cc_cd_rp").Equals("1"))
            {
                rdoCDN.Checked = false; rdoCDY.Checked = true;
            }
            else
            {
                rdoCDN.Checked = true; rdoCDY.Checked = false;
            }
            if (PubClass.GetSystemValue("isItemExactMatch", "0").Equals("1"))
            {
                rdoItemExactMatchY.Checked = true; rdoItemExactMatchN.Checked = false;
            }
            else
            {
                rdoItemExactMatchY.Checked = false; rdoItemExactMatchN.Checked = true;
            }
            if (PubClass.GetSystemValue("isForceLogin", "0").Equals("1"))
            {
                rdoForceLoginY.Checked = true; rdoForceLoginN.Checked = false;
            }
            else
            {
                rdoForceLoginY.Checked = false; rdoForceLoginN.Checked = true;
            }
            if (PubClass.GetSystemValue("openSizeClor", "0").Equals("1"))
            {
                rdoOpenSizeColorY.Checked = true; rdoOpenSizeColorN.Checked = false;
            }
            else
            {
                rdoOpenSizeColorY.Checked = false; rdoOpenSizeColorN.Checked = true;
            }
            if (PubClass.GetSystemValue("jm_sale_man_manage", "0").Equals("0"))
            {
                rdoSaleManManageN.Checked = true; rdoSaleManManageY.Checked = false;
            }
            else
            {
                rdoSaleManManageY.Checked = true; rdoSaleManManageN.Checked = false;
            }
            if (PubClass.GetSystemValue("jm_branch_zyd_hc", "0").Equals("0"))
            {
                rdoJMZBHCN.Checked = true; rdoJMZBHCY.Checked = false;
            }
            else
            {
                rdoJMZBHCY.Checked = true; rdoJMZBHCN.Checked = false;
            }
            // Same complement pattern as the batch flag above: Y only on "1", and N is its
            // opposite.
            rdoJMZBJCQHY.Checked = PubClass.GetSystemValue("nlimit_luggege_byjm", "0").Equals("1");
            rdoJMZBJCQHN.Checked = !rdoJMZBJCQHY.Checked;
            rdoFeatureYearSeasonY.Checked = PubClass.GetSystemValue(SystemKeyConstants.FeatureYearSeason, "0").Equals("1");
            rdoFeatureYearSeasonN.Checked = !rdoFeatureYearSeasonY.Checked;

            // The page size is shown as stored text, with no numeric check.
            string strPageSizeSet;
            strPageSizeSet = PubClass.GetSystemValue("pop_pagesize_set", "200");
            txtPageSize.Text = strPageSizeSet;
            //商品选择窗口列显示于宽度
            //商品编码
            string itemNoWidth = PubClass.GetSystemValue("itemselect_itemNo", "1");
            // The column setting encodes three cases in one value: "0" means hidden (shown with
            // the built-in width), "1" means visible with the built-in width, and any other number
            // means visible with that number as the width. Example: "0" gives unchecked/110, "1"
            // gives checked/110, "150" gives checked/150. A non-numeric stored value makes
            // Convert.ToInt32 throw, which jumps to the catch and leaves the remaining controls
            // unfilled.
            int itemNo = Convert.ToInt32(itemNoWidth);
            string itemNoWidthDefault = "110";
            if (itemNo == 0)
            {
                cbxShowItemNo.Checked = false;
                txtWidthItemNo.Text = itemNoWidthDefault;
            }
            else
            {
                cbxShowItemNo.Checked = true;
                txtWidthItemNo.Text = (itemNo == 1) ? itemNoWidthDefault : itemNoWidth;
            }
            //商品货号
            string itemSUbNoWidth = PubClass.GetSystemValue("itemselect_itemSubNo", "1");
            // Same encoding as the item-number column, with a built-in width of 100.
            int itemSubNo = Convert.ToInt32(itemSUbNoWidth);
            string itemSubNoWidthDefault = "100";
            if (itemSubNo == 0)
            {
                cbxShowItemSubNo.Checked = false;
                txtWidthItemSubNo.Text = itemSubNoWidthDefault;
            }
            else
            {
                cbxShowItemSubNo.Checked = true;
                txtWidthItemSubNo.Text = (itemSubNo == 1) ? itemSubNoWidthDefault : itemSUbNoWidth;
            }
            //商品名称
            string itemNameWidth = PubClass.GetSystemValue("itemselect_itemName", "1");
            // Same encoding, with a built-in width of 200.
            int itemName = Convert.ToInt32(itemNameWidth);
            string itemNameWidthDefault = "200";
            if (itemName == 0)
            {
                cbxShowItemName.Checked = false;
                txtWidthItemName.Text = itemNameWidthDefault;
            }
            else
            {
                cbxShowItemName.Checked = true;
                txtWidthItemName.Text = (itemName == 1) ? itemNameWidthDefault : itemNameWidth;
            }
            //商品规格
            string itemSizeWidth = PubClass.GetSystemValue("itemselect_itemSize", "1");
            // Same encoding, with a built-in width of 60.
            int itemSize = Convert.ToInt32(itemSizeWidth);
            string itemSizeWidthDefault = "60";
            if (itemSize == 0)
            {
                cbxShowItemSize.Checked = false;
                txtWidthItemSize.Text = itemSizeWidthDefault;
            }
            else
            {
                cbxShowItemSize.Checked = true;
                txtWidthItemSize.Text = (itemSize == 1) ? itemSizeWidthDefault : itemSizeWidth;
            }
            // Credentials for Alipay version 1.0; Save writes them only when version 1.0 is
            // selected.
            txtPartnerID.Text = PubClass.GetSystemValue("zfb_partner", "");
            txtMD5KEY.Text = PubClass.GetSystemValue("zfb_md5key", "");

            // Only an exact "1.0" selects version 1; any other stored value, such as "2.0",
            // selects version 2. The two lines read the same key, so exactly one radio is checked.
            rdoZfb1.Checked = (PubClass.GetSystemValue("alipay_version", "1.0") == "1.0") ? true : false;
            rdoZfb2.Checked = (PubClass.GetSystemValue("alipay_version", "1.0") == "1.0") ? false : true;
            UseAliPayAuthorization.Checked = (PubClass.GetSystemValue("alipay_UseAuthoriza", "0") == "1");
            // When authorization mode is on, the private and public key boxes are disabled.
            txtPrivateKey.Enabled = txtPublicKey.Enabled = !UseAliPayAuthorization.Checked;
            // The value is trimmed, and only "3" or "2" are matched; anything else, including
            // blank, selects "1". Example: " 2 " becomes "2" and selects option 2, while "5"
            // selects option 1.
            string savedDismode = PubClass.GetSystemValue("alipay_dis_mode", "3").Trim();
            if (savedDismode == "3") ddlDisMode.SelectedValue = "3";
            else if (savedDismode == "2") ddlDisMode.SelectedValue = "2";
            else ddlDisMode.SelectedValue = "1";
            txtAppID.Text = PubClass.GetSystemValue("alipay_appid", "");
            txtPrivateKey.Text = PubClass.GetSystemValue("alipay_key", "");
            txtPublicKey.Text = PubClass.GetSystemValue("alipay_public_key", "");

            // These five payment fields are loaded and saved regardless of which Alipay version is
            // selected.
            txtWGZH.Text = PubClass.GetSystemValue("wzf_appid", "");
            txtWSHH.Text = PubClass.GetSystemValue("wzf_mch_id", "");
            txtWZSHH.Text = PubClass.GetSystemValue("wzf_sub_mch_id", "");
            txtWAPI.Text = PubClass.GetSystemValue("wzf_paternerkey", "");
            txtWAddr.Text = PubClass.GetSystemValue("wzf_wxpay_serverip", "");
            
            // Defaults to day 31, and a stored blank also falls back to 31.
            txtDay.Text = PubClass.GetSystemValue("MonthSettle_Day", "31").Trim();
            if (txtDay.Text == "")
            {
                txtDay.Text = "31";
            }
            string strWeekType;
            strWeekType = PubClass.GetSystemValue("WeekSettle_Day").Trim();
            // Only an exact "1" selects week type 1; any other value, including a missing one,
            // selects 2.
            if (strWeekType != "1")
            {
                ddlWeekType.SelectedValue = "2";
            }
            else
            {
                ddlWeekType.SelectedValue = "1";
            }
            // Only hides the row. Save still writes ddlWeekType's value, so a hidden row saves
            // whatever the dropdown holds.
            if(!_sysMenuBll.Exists("D503"))
            {
                trWeekType.Visible = false;
            }
            //格式
            string strDate = PubClass.GetSystemValue(SystemKeyConstants.DateMask, "yyyy/MM/dd").Trim();
            ddlDateFormt.SelectedValue = strDate;
            string strMoney = PubClass.GetSystemValue("MoneyMask", "#,###,###,##0.00").Trim();
            ddlMoneyFormt.SelectedValue = strMoney;
            string strNum = PubClass.GetSystemValue("NumberMask", "#,###,###,##0").Trim();
            ddlNumFormt.SelectedValue = strNum;
            string strPrice = PubClass.GetSystemValue(SystemKeyConstants.PriceMask, "#,###,###,##0.00").Trim();
            ddlPriceFormt.SelectedValue = strPrice;
            string strRate = PubClass.GetSystemValue("RateMask", "#,###,###,##0.0000").Trim();
            ddlRateFormt.SelectedValue = strRate;

            //手机版单据是否可审核
            string strIsMobileBill = PubClass.GetSystemValue("IsMobileBill", "0");
            if (strIsMobileBill.Equals("1"))
            {
                rdoMobleIsBillY.Checked = true;
            }
            else
            {
                rdoMobleIsBillN.Checked = true;
            }
            //手机版是否采用箱数
            string strIsMobleIsSpec = PubClass.GetSystemValue("IsMobleIsSpec", "0");
            if (strIsMobleIsSpec.Equals("1"))
            {
                rdoMobleIsSpecY.Checked = true;
            }
            else
            {
                rdoMobleIsSpecN.Checked = true;
            }

            //服务费管理功能
            if (PubClass.GetSystemValue("service_fee_func", "0").Equals("1"))
            {
                rdoServiceFeeY.Checked = true;
                rdoServiceFeeN.Checked = false;
            }
            else
            {
                rdoServiceFeeY.Checked = false;
                rdoServiceFeeN.Checked = true;
            }
        }
        catch
        {
            // Any exception above stops filling at that point. Controls already set keep their new
            // values, the rest keep their prior state, and a generic error alert is registered
            // under the script key "SHOWd".
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "SHOWd", "<script>alert('数据展示出错!');</script>", false);
        }
    }
    #endregion

    #region  ShowFormat  展示格式
    /// <summary>
    /// 格式
    /// </summary>
    private void ShowFormat()
    {
        //日期格式
        string[] dateTypes = { "yyyy/MM/dd", "yyyy-MM-dd", "yyyy-MM-dd HH:mm" };
        // A single timestamp is taken so that every date option shows the same moment as its
        // sample. Items are appended without clearing, which fits a method that runs only on the
        // first request, since view state keeps the items on postbacks.
        DateTime now = DateTime.Now;
        foreach (string t in dateTypes)
        {
            // In a .NET format string, "/" is the culture's date separator, so under a culture
            // that uses "-" this sample would show dashes. Replace forces slashes into the display
            // text, while the item value keeps the raw pattern.
            if (t.Trim() == "yyyy/MM/dd")
            {
                ddlDateFormt.Items.Add(new System.Web.UI.WebControls.ListItem(now.ToString(t).Replace("-", "/"), t));
            }
            else
            {
                ddlDateFormt.Items.Add(new System.Web.UI.WebControls.ListItem(now.ToString(t), t));
            }
        }
        //数量格式
        string[] numTypes = { "##########0", "##,##0.00", "#,###,###,##0.00", "#,###,###,##0.000", "#,###,###,##0.0000", "#########0.00", "#########0.000", "#########0.0000", "#,###,###,###.00", "#,###,###,###.000", "#,###,###,###.0000", "##########.00", "##########.000", "#,###,###,##0" };
        // Each item uses the mask as both its text and its value, so SelectedValue is exactly the
        // mask that Save stores.
        foreach (string t in numTypes)
        {
            ddlNumFormt.Items.Add(new System.Web.UI.WebControls.ListItem(t, t));
        }
        //金额格式
        string[] moneyTypes = { "##,##0.00", "#,###,###,##0.00", "#,###,###,##0.000", "#,###,###,##0.0000", "#########0.00", "#########0.000", "#########0.0000", "#,###,###,###.00", "#,###,###,###.000", "#,###,###,###.0000", "#,###,###,##0", "#########0" };
        foreach (string t in moneyTypes)
        {
            ddlMoneyFormt.Items.Add(new System.Web.UI.WebControls.ListItem(t, t));
        }
        //价格格式
        string[] priceTypes = moneyTypes;
        foreach (string t in priceTypes)
        {
            ddlPriceFormt.Items.Add(new System.Web.UI.WebControls.ListItem(t, t));
        }
        //比率格式
        string[] rateTypes = { "##,##0.00", "#,###,###,##0.00", "#,###,###,##0.000", "#,###,###,##0.0000", "#########0.00", "#########0.000", "#########0.0000", "#,###,###,###.00", "#,###,###,###.000", "#,###,###,###.0000", "##########.00", "##########.000" };
        foreach (string t in rateTypes)
        {
            ddlRateFormt.Items.Add(new System.Web.UI.WebControls.ListItem(t, t));
        }
    }
    #endregion

    #region  Save  保存操作
    /// <summary>
    /// 保存
    /// </summary>
    public void Save()
    {
            // Shared fields for every GetOperLog call: menu name, update type "U" and target
            // table. Each block below writes a key and then sets itemname and/or itemmemo before
            // logging; a block that does not reassign itemname logs the previous one.
            string menucode = "系统设置";
            string itemname = "";
            string operationtype = "U";
            string itemmemo = "";
            string itemcode = "t_sys_system";
            // Gate for the brand switch only. When false, that key and its log entry are skipped,
            // and the rest of Save still runs.
            bool bl = true;

        //品牌一级六位
            string strBarnd = "0";
            // Enabling is blocked when any top-level brand has sub-brands. Disabling is blocked by
            // either of two brand-code checks, and both may alert in the same save.
            if (rdoBrandNoY.Checked) { strBarnd = "1"; }
            if (strBarnd == "1")
            {
                if (_brandBLL.IsHaveSubBrandForTopBrand())
                {
                        BasePage.Alert("现有品牌存在多级情况，无法启用品牌一级六位功能！[品牌编码采用一级六位]设置将不进行调整！", this.Page);
                        bl = false;
                }
            }
            else
            {
                if (_brandBLL.IsHave6bitBrandNo())
                {
                    BasePage.Alert("现有品牌编码存在6位情况，无法恢复多级品牌！[品牌编码采用一级六位]设置将不进行调整！", this.Page);
                    bl = false;
                }
                if (_brandBLL.IsOnlyHave2bitBrandNo())
                {
                    BasePage.Alert("一级品牌编码只能2位编码，才可以恢复多级品牌；现有一级品牌编码不仅仅有2位情况，无法恢复多级品牌！[品牌编码采用一级六位]设置将不进行调整！", this.Page);
                    bl = false;
                }
            }
            if (bl)
            {
            PubClass.SetSystemValue("brand_one_level_6bit", strBarnd);
                itemname = "品牌一级六位";
                itemmemo = rdoBrandNoY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
            }
        
        //打开在线服务
        if (rdoEvmetorOnlineN.Checked)
        {
            PubClass.SetSystemValue("connect_sissweb", "0");
        }
        else if (rdoEvmetorOnlineY.Checked)
        {
            PubClass.SetSystemValue("connect_sissweb", "1");
        }
            itemname = "打开星辰在线";
        itemmemo = rdoEvmetorOnlineY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            // Stored as "1"/"0" directly from the Y radio, with no else-if branch.
            string sio = rdoItemExactMatchY.Checked ? "1" : "0";
        PubClass.SetSystemValue("isItemExactMatch", sio);
        itemmemo = rdoItemExactMatchY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            //门店状态是否需要强制签入
            string isFl = rdoForceLoginY.Checked ? "1" : "0";
            PubClass.SetSystemValue("isForceLogin", isFl);
            itemmemo = rdoForceLoginY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            //加盟总部营业员独立管理
            itemname = "加盟总部营业员独立管理";
            string isSMM = rdoSaleManManageY.Checked ? "1" : "0";
            PubClass.SetSystemValue("jm_sale_man_manage", isSMM);
            itemmemo = rdoSaleManManageY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            //加盟总部及下属自营店数据互查
            itemname = "加盟总部及下属自营店数据互查";
            string isBHC = rdoJMZBHCY.Checked ? "1" : "0";
            PubClass.SetSystemValue("jm_branch_zyd_hc", isBHC);
            itemmemo = rdoJMZBHCY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            //加盟商跨店取货
            itemname = "加盟商跨店取货";
            string isJMQH = rdoJMZBJCQHY.Checked ? "1" : "0";
            PubClass.SetSystemValue("nlimit_luggege_byjm", isJMQH);
            itemmemo = rdoJMZBJCQHY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

        //超级管理员不显示消息提醒
        if (rdoAdmNoMsgN.Checked)
        {
            PubClass.SetSystemValue("adm_no_msgRemind", "0");
        }
        else if (rdoAdmNoMsgY.Checked)
        {
            PubClass.SetSystemValue("adm_no_msgRemind", "1");
        }
            itemname = "超级管理员不显示消息提醒";
        itemmemo = rdoAdmNoMsgY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            //超级管理员不显示未审核单据提醒
            if (rdoAdmNoSheetN.Checked)
            {
                PubClass.SetSystemValue("adm_no_sheetRemind", "0");
            }
            else if (rdoAdmNoSheetY.Checked)
            {
                PubClass.SetSystemValue("adm_no_sheetRemind", "1");
            }
            itemname = "超级管理员不显示未审核单据提醒";
            itemmemo = rdoAdmNoSheetY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

        //价格权限/数据权限
        if (rdoGrantN.Checked)
        {
            PubClass.SetSystemValue("price_data_grant", "0");
        }
        else if (rdoGrantY.Checked)
        {
            PubClass.SetSystemValue("price_data_grant", "1");
        }
            itemname="价格权限/数据权限";
        itemmemo = rdoGrantY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

        //商品批次管理
        if (rdoBatchN.Checked)
        {
            PubClass.SetSystemValue("item_batch", "0");
        }
        else if (rdoBatchY.Checked)
        {
            PubClass.SetSystemValue("item_batch", "1");
        }
            itemname="商品批次管理";
        itemmemo = rdoBatchY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            //单据批次
            PubClass.SetSystemValue(SystemKeyConstants.SheetFirstValibaleBatch, rdoSheetFirstValibaleBatchY.Checked ? "1" : "0");
            itemname = "单据批次默认为最初的有效批次号";
            itemmemo = rdoSheetFirstValibaleBatchY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

        //启用花色尺码
        if (rdoOpenSizeColorN.Checked)
        {
            PubClass.SetSystemValue("openSizeClor", "0");
            PubClass.SetSCSystemValue("openSizeClor", "0");
        }
        else if (rdoOpenSizeColorY.Checked)
        {
            PubClass.SetSystemValue("openSizeClor", "1");
            PubClass.SetSCSystemValue("openSizeClor", "1");
        }
            itemname="是否启用花色尺码";
        itemmemo = rdoOpenSizeColorY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");


            // The key is left untouched only when Y is unchecked, ExistsItemProCode8Or9 returns
            // true, and the key still reads "NONE". Together with btnSave_Click's refusal, this
            // means that with those products present and the key unset, the key stays unset
            // whichever radio is chosen. Otherwise it is written to both stores.
            if (this.rdoFeatureYearSeasonY.Checked || !PubClass.ExistsItemProCode8Or9() || !"NONE".Equals(PubClass.GetSystemValue(SystemKeyConstants.FeatureYearSeason, "NONE")))
            {
                string fyValue;
                fyValue = this.rdoFeatureYearSeasonY.Checked ? "1" : "0";
                PubClass.SetSystemValue(SystemKeyConstants.FeatureYearSeason, fyValue);
                PubClass.SetYearSeasonSystemValue(SystemKeyConstants.FeatureYearSeason, fyValue);
                itemname = "是否启用年份季节";
                itemmemo = rdoFeatureYearSeasonY.Checked ? "启用" : "不启用";
                PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
            }

        //系统月结提示
        if (rdoMonthSettleN.Checked)
        {
            PubClass.SetSystemValue("Prompt_MonthSettle", "0");
        }
        else if (rdoMonthSettleY.Checked)
        {
            PubClass.SetSystemValue("Prompt_MonthSettle", "1");
        }
        //单据查询默认日期跨度(天)
        PubClass.SetSystemValue("Query_Day", this.txtSheetDate.Text.Trim());
            itemname = "单据查询默认日期跨度(天)：" + this.txtSheetDate.Text;
        itemmemo = this.txtSheetDate.Text;
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
        //报表查询默认日期跨度(天)
        PubClass.SetSystemValue("Report_Query_day", this.txtReportDate.Text.Trim());
            itemname = "报表查询默认日期跨度(天)：" + this.txtReportDate.Text;
        itemmemo = this.txtReportDate.Text;
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

        //缺省先对帐后结算
        if (rdoDPN.Checked)
        {
                PubClass.SetSystemValue("gx_dp_cp", "0");
        }
        else
        {
                PubClass.SetSystemValue("gx_dp_cp", "1");
        }
            itemname = "供应商结算先对账后结算模式：" + (this.rdoDPY.Checked ? "启用" : "不启用");
            itemmemo = this.rdoDPY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

        // Same either/or writing as the supplier mode: "0" only when N is checked.
        if (rdoCDN.Checked)
        {
                PubClass.SetSystemValue("cc_cd_rp", "0");
            }
            else
            {
                PubClass.SetSystemValue("cc_cd_rp", "1");
        }
            itemname = "客户结算先对账后结算模式：" + (rdoCDY.Checked ? "启用" : "不启用");
        itemmemo = rdoCDY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            // The page size is stored as typed, trimmed, with no numeric check here; Show reads it
            // back as plain text.
            PubClass.SetSystemValue("pop_pagesize_set", this.txtPageSize.Text.Trim());
            itemname = "商品选择窗口行数设置：" + this.txtPageSize.Text;
            itemmemo = this.txtPageSize.Text;
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
            //商品选择窗口列显示于宽度
            //商品编码

            string widthitemNo = string.Empty;
            // With the box checked, a typed "0" passes TryInt and is stored as "0", which Show
            // reads back as hidden. A typed "1" comes back as the built-in width.
            if (cbxShowItemNo.Checked)
            {
                // An empty or non-numeric width is stored as "1", which Show reads back as the built-in width.
                widthitemNo = EVMETOR.Common.SIString.TryInt(txtWidthItemNo.Text.Trim(), -1) < 0 ? "1" : txtWidthItemNo.Text.Trim();
            }
            else
            {
                widthitemNo = "0";
            }
            PubClass.SetSystemValue("itemselect_itemNo", widthitemNo);
            //商品货号
            string widthitemSUbNo = string.Empty;
            // Same rules as the item-number column.
            if (cbxShowItemSubNo.Checked)
            {
                widthitemSUbNo = EVMETOR.Common.SIString.TryInt(txtWidthItemSubNo.Text.Trim(), -1) < 0 ? "1" : txtWidthItemSubNo.Text.Trim();
            }
            else
            {
                widthitemSUbNo = "0";
            }
            PubClass.SetSystemValue("itemselect_itemSubNo", widthitemSUbNo);
            //商品名称
            string widthitemName = string.Empty;
            // Same rules as the item-number column.
            if (cbxShowItemName.Checked)
            {
                widthitemName = EVMETOR.Common.SIString.TryInt(txtWidthItemName.Text.Trim(), -1) < 0 ? "1" : txtWidthItemName.Text.Trim();
            }
            else
            {
                widthitemName = "0";
            }
            PubClass.SetSystemValue("itemselect_itemName", widthitemName);
            //商品规格
            string widthitemSize = string.Empty;
            // Same rules as the item-number column.
            if (cbxShowItemSize.Checked)
            {
                widthitemSize = EVMETOR.Common.SIString.TryInt(txtWidthItemSize.Text.Trim(), -1) < 0 ? "1" : txtWidthItemSize.Text.Trim();
            }
            else
            {
                widthitemSize = "0";
            }
            PubClass.SetSystemValue("itemselect_itemSize", widthitemSize);

            // The version key is always written. Only the selected version's fields below are
            // saved, and the other version's stored fields keep their earlier values.
            if (this.rdoZfb1.Checked)
            {
                PubClass.SetSystemValue("alipay_version", "1.0");
            }
            else
            {
                PubClass.SetSystemValue("alipay_version", "2.0");
            }
            itemname = "支付宝版本：" + (this.rdoZfb1.Checked ? "1.0" : "2.0");
            itemmemo = this.rdoZfb1.Checked ? "1.0" : "2.0";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
            if (this.rdoZfb1.Checked)
            {
                    PubClass.SetSystemValue("zfb_partner", this.txtPartnerID.Text.Trim());
                    itemname = "支付宝合作者身份ID：" + this.txtPartnerID.Text;
                    itemmemo = this.txtPartnerID.Text;
                    PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
                    // The key is stored in full, but its log entry is masked with asterisks.
                    PubClass.SetSystemValue("zfb_md5key", this.txtMD5KEY.Text.Trim());
                    itemname = "商户支付宝账号交易安全校验码：******";
                    itemmemo = "******";
                    PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
            }
            else
            {
                PubClass.SetSystemValue("alipay_appid", txtAppID.Text.Trim());
                itemname = "开发者ID：" + txtAppID.Text;
                itemmemo = txtAppID.Text;
                PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");



                // Stored as "1"/"0", while the log uses Boolean.ToString, i.e. "True"/"False".
                PubClass.SetSystemValue("alipay_UseAuthoriza", this.UseAliPayAuthorization.Checked ? "1" : "0");
                itemname = "是否使用支付宝授权：" + UseAliPayAuthorization.Checked;
                itemmemo = UseAliPayAuthorization.Checked.ToString();
                PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");


                // The private key is masked in the log, while the public key below is logged in
                // full.
                PubClass.SetSystemValue("alipay_key", txtPrivateKey.Text.Trim());
                itemname = "商户私钥：******";
                itemmemo = "******";
                PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

                PubClass.SetSystemValue("alipay_public_key", txtPublicKey.Text.Trim());
                itemname = "支付宝公钥：" + txtPublicKey.Text;
                itemmemo = txtPublicKey.Text;
                PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
                // Stores the dropdown value "1", "2" or "3", which Show maps back when loading.
                PubClass.SetSystemValue("alipay_dis_mode", ddlDisMode.SelectedValue);
                itemname = "优惠模式：" + ddlDisMode.SelectedValue;
                itemmemo = ddlDisMode.SelectedValue;
                PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
            }

            // These payment fields are saved regardless of the Alipay version selected above.
            PubClass.SetSystemValue("wzf_appid", txtWGZH.Text.Trim());
            itemname = "微信公众号：" + txtWGZH.Text;
            itemmemo = txtWGZH.Text;
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            PubClass.SetSystemValue("wzf_mch_id", txtWSHH.Text.Trim());
            itemname = "商户号：" + txtWSHH.Text;
            itemmemo = txtWSHH.Text;
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            PubClass.SetSystemValue("wzf_sub_mch_id", txtWZSHH.Text.Trim());
            itemname = "子商户号：" + txtWZSHH.Text;
            itemmemo = txtWZSHH.Text;
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            // The API key value is stored, but its log entry is masked.
            PubClass.SetSystemValue("wzf_paternerkey", txtWAPI.Text.Trim());
            itemname = "支付API密钥：******";
            itemmemo = "******";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            PubClass.SetSystemValue("wzf_wxpay_serverip", txtWAddr.Text.Trim());
            itemname = "服务器地址：" + txtWAddr.Text;
            itemmemo = txtWAddr.Text;
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

        //系统月结时间设置
            PubClass.SetSystemValue("MonthSettle_Day", this.txtDay.Text.Trim());
            itemname = "系统月结时间设置(日)：" + this.txtDay.Text;
            itemmemo = this.txtDay.Text;
        PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
        //指定周结周期
            string strWeekType;
            // Saved even when Show has hidden trWeekType. For a ListControl, Text returns the
            // selected value, so the log shows "1" or "2" rather than the item label.
            strWeekType = this.ddlWeekType.SelectedValue.Trim();
            PubClass.SetSystemValue("WeekSettle_Day", strWeekType);
            itemname = "周结周期：" + this.ddlWeekType.Text;
            itemmemo = this.ddlWeekType.Text;
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

        //格式设置
            PubClass.SetSystemValue(SystemKeyConstants.DateMask, this.ddlDateFormt.SelectedValue);
            PubClass.SetSystemValue("MoneyMask", this.ddlMoneyFormt.SelectedValue);
            itemname = "金额格式：" + this.ddlMoneyFormt.Text;
            itemmemo = this.ddlMoneyFormt.Text;
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
            PubClass.SetSystemValue("NumberMask", this.ddlNumFormt.SelectedValue);
            itemname = "数量格式：" + this.ddlNumFormt.Text;
            itemmemo = this.ddlNumFormt.Text;
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
            PubClass.SetSystemValue(SystemKeyConstants.PriceMask, this.ddlPriceFormt.SelectedValue);
            itemname = "价格格式：" + this.ddlPriceFormt.Text;
            itemmemo = this.ddlPriceFormt.Text;
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
            PubClass.SetSystemValue("RateMask", this.ddlRateFormt.SelectedValue);
            itemname = "比率格式：" + this.ddlRateFormt.Text;
            itemmemo = this.ddlRateFormt.Text;
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
            // The selected masks are also copied into GVar's format properties, in addition to the
            // stored keys.
            GVar.DateFormat = ddlDateFormt.SelectedValue;
            GVar.AmountFormat = ddlMoneyFormt.SelectedValue;
            GVar.NumberFormat = ddlNumFormt.SelectedValue;
            GVar.PriceFormat = ddlPriceFormt.SelectedValue;
            GVar.RateFormat = ddlRateFormt.SelectedValue;

        //手机版单据是否可操作及查看
            if (this.rdoMobleIsBillY.Checked)
            {
                PubClass.SetSystemValue("IsMobileBill", "1");
            }
            else if (this.rdoMobleIsBillN.Checked)
            {
                PubClass.SetSystemValue("IsMobileBill", "0");
            }
            itemname = "移动管家可操作及查看：" + (this.rdoMobleIsBillY.Checked ? "启用" : "不启用");
            itemmemo = this.rdoMobleIsBillY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

        //手机版是否采用箱数
            if (this.rdoMobleIsSpecY.Checked)
            {
                PubClass.SetSystemValue("IsMobleIsSpec", "1");
            }
            else if (this.rdoMobleIsSpecN.Checked)
            {
                PubClass.SetSystemValue("IsMobleIsSpec", "0");
            }
            itemname = "移动管家单据支持箱数操作：" + (this.rdoMobleIsSpecY.Checked ? "启用" : "不启用");
            itemmemo = this.rdoMobleIsSpecY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");

            // initServiceFeeItem is called on every save while the feature is Y, not only when it
            // is switched on.
            if (this.rdoServiceFeeY.Checked)
            {
            PubClass.SetSystemValue("service_fee_func", "1");
                EVMETOR.ISHOP4.BLL.CommonBLL.initServiceFeeItem(); //启用服务费管理，初始化服务费商品
            }
            else
            {
            PubClass.SetSystemValue("service_fee_func", "0");
            }
            itemname = "服务费管理功能：" + (this.rdoServiceFeeY.Checked ? "启用" : "不启用");
            itemmemo = this.rdoServiceFeeY.Checked ? "启用" : "不启用";
            PubClass.GetOperLog(menucode, itemname, operationtype, itemmemo, itemcode, "后台数据库日志");
    }
    #endregion

    #region SetDefault  还原默认
    /// <summary>
    /// 还原默认
    /// </summary>
    public void SetDefault()
    {
        // Resets only the keys listed below. Payment keys, the brand switch, column widths and the
        // other flags keep their stored values.
        try
        {
            PubClass.SetSystemValue("connect_sissweb", "1");
            PubClass.SetSystemValue("price_data_grant", "0");
            PubClass.SetSystemValue("item_batch", "0");
            PubClass.SetSystemValue(SystemKeyConstants.SheetFirstValibaleBatch, "0");
            PubClass.SetSystemValue("Prompt_MonthSettle", "0");
            PubClass.SetSystemValue("Query_Day", "30");
            PubClass.SetSystemValue("Report_Query_day", "30");
            PubClass.SetSystemValue("pop_pagesize_set", "200");
            PubClass.SetSystemValue("isSysColor", "0");
            PubClass.SetSystemValue("MonthSettle_Day", "30");
            PubClass.SetSystemValue("WeekSettle_Day", "1");
            // Each default mask is one of the items ShowFormat adds, so the following Show call
            // can select it without throwing.
            PubClass.SetSystemValue(SystemKeyConstants.DateMask, "yyyy-MM-dd");
            PubClass.SetSystemValue("MoneyMask", "#########0.00");
            PubClass.SetSystemValue("NumberMask", "#########0.00");
            PubClass.SetSystemValue(SystemKeyConstants.PriceMask, "#########0.00");
            PubClass.SetSystemValue("RateMask", "#########0.0000");
            // Rereads storage so the form reflects the defaults. The format items from the first
            // request are still present through view state, so ShowFormat is not rerun.
            Show();

            // Copied after Show has selected the dropdowns, so GVar matches the masks just stored.
            GVar.DateFormat = ddlDateFormt.SelectedValue;
            GVar.AmountFormat = ddlMoneyFormt.SelectedValue;
            GVar.NumberFormat = ddlNumFormt.SelectedValue;
            GVar.PriceFormat = ddlPriceFormt.SelectedValue;
            GVar.RateFormat = ddlRateFormt.SelectedValue;
            BasePage.Alert("还原默认成功！", this.Page);
        }
        catch (Exception ex)
        {
            // Keys written before the failure stay written; the message comes from the exception.
            BasePage.Alert("还原默认失败！" + "\n" + ex.Message, this.Page);
        }
    }
    #endregion

    /// <summary>
    /// Server-side handler for the version-1 radio's change event. It registers a client script
    /// that switches the form to the fields for the selected version.
    /// </summary>
    protected void rdoZfb1_CheckedChanged(object sender, EventArgs e)
    {
        if (rdoZfb1.Checked)
        {
            BasePage.RegisterJs("setZfb1();", this.Page);
        }
        else
        {
            BasePage.RegisterJs("setZfb2();", this.Page);
        }
    }
    
}
