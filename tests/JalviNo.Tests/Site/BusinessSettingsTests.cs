/*
 * Exercises the business settings pages: stored value, purchase, wholesale, warehouse, app keys,
 * delivery, sale and item. Most tests follow one path: open the page, set its controls as a user
 * would, and Click. They then read the stored system variables with Sys and the operator log with
 * Log, and open the page again to check the saved values come back into the controls. Refusal
 * tests seed a variable with SetSys, submit bad input, and check both the alert script and that
 * the variable and the log are left unchanged. Drop-down items the page expects are supplied
 * through Items in the Open callback.
 */
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site
{
    public class BusinessSettingsTests : SettingsPage
    {
        [Fact]
        public void StoredSavesEachSwitchAndShowsItAgain()
        {
            // Starting from "0" makes the N radio checked on load, and shows that the save really
            // changes the stored value.
            SetSys("jc_allow_all", "0");
            var page = Open<ProCode_Vip_StoredSetting>("StoredSetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoJCAllowAllN").Checked);
            C<RadioButton>(page, "rdoJCAllowAllY").Checked = true;
            C<RadioButton>(page, "rdoXCreverseY").Checked = true;
            Click(page);

            Assert.Equal("1", Sys("jc_allow_all"));
            Assert.Equal("1", Sys("XCreverse"));
            // jc_return_shp is not touched, stays "0", and comes back as the N radio on reload.
            Assert.Equal("0", Sys("jc_return_shp"));
            // One save produces eight log entries, and entry 6 holds the line for the reverse
            // switch set here. Each entry has the form section|text|value.
            Assert.Equal(8, Log().Count);
            Assert.Equal("通用设置|计次消费录入负数可以反冲消费次数：启用|启用", Log()[6]);

            page = Open<ProCode_Vip_StoredSetting>("StoredSetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoJCAllowAllY").Checked);
            Assert.True(C<RadioButton>(page, "rdoXCreverseY").Checked);
            Assert.True(C<RadioButton>(page, "rdoJCReturnSHPN").Checked);
        }

        [Fact]
        public void PurchaseSavesDaysSwitchesAndSupplierNumberingAndShowsThemAgain()
        {
            // ddlPris gets the values 0 and 1, and index 0 is chosen below.
            var page = Open<ProCode_Pur_PurchaseSetting>("ProCode_Pur_PurchaseSetting.aspx", p => Items(p, "ddlPris", "0", "1"));
            C<TextBox>(page, "txtSheetDate").Text = "45";
            C<TextBox>(page, "txtPayDate").Text = "20";
            // Setting both radios of each pair keeps the page from seeing two checked at once.
            C<RadioButton>(page, "rdoMainSupperN").Checked = true;
            C<RadioButton>(page, "rdoMainSupperY").Checked = false;
            C<RadioButton>(page, "rdoSupNoY").Checked = true;
            C<RadioButton>(page, "rdoSupNoN").Checked = false;
            C<DropDownList>(page, "ddlPris").SelectedIndex = 0;
            C<TextBox>(page, "txtPreNum2").Text = "01";
            C<TextBox>(page, "txtSubNo").Text = "6";
            C<TextBox>(page, "txtSubNum").Text = "1";
            Click(page);

            // Index 0 of ddlPris, the prefix 01, step 1 and six digits are stored together as
            // "gd/01/1/6": prefix type, fixed prefix, step, then code length. supitem_ctrl is "0"
            // because rdoMainSupperN is chosen.
            Assert.Equal(new[] { "45", "20", "0", "gd/01/1/6" },
                new[] { Sys("Order_Valid_Day"), Sys("external_acc"), Sys("supitem_ctrl"), Sys("bi_auto_sup_set") });
            Assert.Contains("采购设置|设置采购订单有效天数为：45|45", Log());
            // The log spells out the code length and the step for the numbering switch.
            Assert.Contains("采购设置|自动生成供应商编码：启用，编号位数：6，顺序号步长：1|启用", Log());

            page = Open<ProCode_Pur_PurchaseSetting>("ProCode_Pur_PurchaseSetting.aspx", p => Items(p, "ddlPris", "0", "1"));
            Assert.Equal("45", C<TextBox>(page, "txtSheetDate").Text);
            Assert.True(C<RadioButton>(page, "rdoMainSupperN").Checked);
            Assert.True(C<RadioButton>(page, "rdoSupNoY").Checked);
            Assert.Equal("01", C<TextBox>(page, "txtPreNum2").Text);
            Assert.Equal("6", C<TextBox>(page, "txtSubNo").Text);
        }

        [Fact]
        public void PurchaseRefusesAnEmptyOrderValidityAndAFixedPrefixAsLongAsTheCode()
        {
            SetSys("Order_Valid_Day", "30");
            var page = Open<ProCode_Pur_PurchaseSetting>("ProCode_Pur_PurchaseSetting.aspx", p => Items(p, "ddlPris", "0", "1"));
            // A single space counts as empty, so the value is trimmed before the check.
            C<TextBox>(page, "txtSheetDate").Text = " ";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "采购订单有效天数不能为空"));
            Assert.Equal("30", Sys("Order_Valid_Day"));
            // Nothing is logged, so the check runs before any setting is written.
            Assert.Empty(Log());

            page = Open<ProCode_Pur_PurchaseSetting>("ProCode_Pur_PurchaseSetting.aspx", p => Items(p, "ddlPris", "0", "1"));
            C<RadioButton>(page, "rdoSupNoY").Checked = true;
            C<DropDownList>(page, "ddlPris").SelectedIndex = 0;
            // A four-digit fixed prefix with a four-digit code length leaves no digits for the
            // sequence, so the page refuses it.
            C<TextBox>(page, "txtPreNum2").Text = "0123";
            C<TextBox>(page, "txtSubNo").Text = "4";
            C<TextBox>(page, "txtSubNum").Text = "1";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "固定编码位数不能大于或等于编码位数"));
        }

        [Fact]
        public void WholesaleSavesLowPriceControlAndCustomerNumberingAndShowsThemAgain()
        {
            var page = Open<ProCode_Wsm_WholesaleSetting>("WholesaleSetting.aspx", p => Items(p, "ddlPris", "0", "1"));
            C<TextBox>(page, "txtSheetDate").Text = "15";
            C<RadioButton>(page, "rdoPrice2Y").Checked = true;
            C<RadioButton>(page, "rdoPrice2N").Checked = false;
            // The stored "1/1/0/1/" holds three 1s and one 0: the enable switch and the two ticked
            // boxes, with chkNoSave left clear. The reload confirms chkNoSave stays unticked.
            C<CheckBox>(page, "chkTip").Checked = true;
            C<CheckBox>(page, "chkNoApprove").Checked = true;
            C<RadioButton>(page, "rdoSupNoY").Checked = true;
            C<RadioButton>(page, "rdoSupNoN").Checked = false;
            // Index 1 of ddlPris stores as "cls" in the customer numbering, in the same layout as
            // purchase's "gd/01/1/6": cls, prefix 2, step 1, six digits.
            C<DropDownList>(page, "ddlPris").SelectedIndex = 1;
            C<TextBox>(page, "txtPreNum1").Text = "2";
            C<TextBox>(page, "txtSubNo").Text = "6";
            C<TextBox>(page, "txtSubNum").Text = "1";
            Click(page);

            // The success alert is checked here, on top of the stored values.
            Assert.True(SiteHarness.ScriptContains(page, "保存成功"));
            Assert.Equal("1/1/0/1/", Sys("wm_lowsale_tip"));
            Assert.Equal("cls/2/1/6", Sys("bi_auto_cust_set"));
            Assert.Equal("15", Sys("ws_order_validity"));
            // The operator's log line keeps the code's precedence: "启用" alone when enabled.
            Assert.Contains("批发设置|销售价低于成本价控制：启用1/1/0/1/|启用", Log());

            page = Open<ProCode_Wsm_WholesaleSetting>("WholesaleSetting.aspx", p => Items(p, "ddlPris", "0", "1"));
            Assert.True(C<RadioButton>(page, "rdoPrice2Y").Checked);
            Assert.True(C<CheckBox>(page, "chkTip").Checked);
            Assert.False(C<CheckBox>(page, "chkNoSave").Checked);
            // The reload selects index 1 again, so "cls" maps back to the second drop-down item.
            Assert.Equal(1, C<DropDownList>(page, "ddlPris").SelectedIndex);
            Assert.Equal("2", C<TextBox>(page, "txtPreNum1").Text);
            Assert.Equal("15", C<TextBox>(page, "txtSheetDate").Text);
        }

        [Fact]
        public void WholesaleSavesSalePriceByKeptAmountAsYesAndShowsItAgain()
        {
            // Seeding "0" shows the Y radio saves as "1" and is not left at a previous value.
            SetSys("sh_sellprc_with_amt", "0");
            var page = Open<ProCode_Wsm_WholesaleSetting>("WholesaleSetting.aspx", p => Items(p, "ddlPris", "0", "1"));
            C<RadioButton>(page, "rdoNum1Y").Checked = true;
            C<RadioButton>(page, "rdoNum1N").Checked = false;
            Click(page);

            Assert.Equal("1", Sys("sh_sellprc_with_amt"));
            Assert.Contains("批发设置|销售价格按保留金额：启用|启用", Log());
            page = Open<ProCode_Wsm_WholesaleSetting>("WholesaleSetting.aspx", p => Items(p, "ddlPris", "0", "1"));
            Assert.True(C<RadioButton>(page, "rdoNum1Y").Checked);
        }

        [Fact]
        public void WareHouseSavesTheLowStockTipWithItsHeadquartersOptionAndShowsItAgain()
        {
            var page = Open<ProCode_Stm_WareHouseSetting>("ProCode_Stm_WareHouseSetting.aspx");
            C<RadioButton>(page, "rdoStoreY").Checked = true;
            C<RadioButton>(page, "rdoStoreN").Checked = false;
            C<RadioButton>(page, "rdoTips1").Checked = false;
            // With the tip switched on, prompt_zero takes the chosen tip mode. It is "2" here for
            // rdoTips2, and "1" in the next test where the mode radios are left as loaded.
            C<RadioButton>(page, "rdoTips2").Checked = true;
            C<CheckBox>(page, "cbxTips").Checked = true;
            C<RadioButton>(page, "rdoStockQueryY").Checked = true;
            C<RadioButton>(page, "rdoStockQueryN").Checked = false;
            Click(page);

            // cbxTips stores as prompt_zero_OnlyHQ, and rdoStockQueryY stores as Look_Other_Stock.
            Assert.Equal(new[] { "2", "1", "1" }, new[] { Sys("prompt_zero"), Sys("prompt_zero_OnlyHQ"), Sys("Look_Other_Stock") });
            // This page writes five log entries per save, and index 2 is the low-stock tip line.
            Assert.Equal(5, Log().Count);
            Assert.Equal("仓库设置|商品出库时，库存量不足时提示：启用|启用", Log()[2]);

            page = Open<ProCode_Stm_WareHouseSetting>("ProCode_Stm_WareHouseSetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoTips2").Checked);
            Assert.True(C<CheckBox>(page, "cbxTips").Checked);
            // After reload the headquarters box is ticked and also enabled, since the tip is on.
            Assert.True(C<CheckBox>(page, "cbxTips").Enabled);
            Assert.True(C<RadioButton>(page, "rdoStockQueryY").Checked);
        }

        [Fact]
        public void WareHouseStoresTheLowStockTipTurnedOnFromOff()
        {
            // Starting from off makes sure the save turns the tip on rather than finding it
            // already stored.
            SetSys("prompt_zero", "0");
            var page = Open<ProCode_Stm_WareHouseSetting>("ProCode_Stm_WareHouseSetting.aspx");
            C<RadioButton>(page, "rdoStoreN").Checked = false;
            C<RadioButton>(page, "rdoStoreY").Checked = true;
            Click(page);
            Assert.Equal("1", Sys("prompt_zero"));
        }

        [Fact]
        public void YouzanSavesTheAppKeysMaskingTheSecretsInTheLogAndShowsThemAgain()
        {
            var page = Open<ProCode_Weixin_YZSystemSettingNew>("YZSystemSettingNew.aspx");
            // The trailing space is dropped from the stored app id but kept in the log line.
            C<TextBox>(page, "txtAppID").Text = "app1 ";
            C<TextBox>(page, "txtAppSecert").Text = "s3cret";
            C<TextBox>(page, "txtBranchNo").Text = "42";
            C<TextBox>(page, "txtToken").Text = "tok";
            Click(page);

            Assert.Equal(new[] { "app1", "s3cret", "42", "tok" }, new[] { Sys("yz_appid"), Sys("yz_appsecert"), Sys("yz_branchno"), Sys("yz_token") });
            // The four log lines follow the field order. The secret and the token appear only as
            // asterisks, while the app id and shop id are logged as typed.
            Assert.Equal(new[] { "系统设置|有赞APP应用ID：app1 |app1 ", "系统设置|有赞APP应用密钥：******|******", "系统设置|有赞APP有赞店铺ID：42|42", "系统设置|有赞APPtoken：******|******" }, Log());

            page = Open<ProCode_Weixin_YZSystemSettingNew>("YZSystemSettingNew.aspx");
            Assert.Equal("app1", C<TextBox>(page, "txtAppID").Text);
            Assert.Equal("tok", C<TextBox>(page, "txtToken").Text);
        }

        [Fact]
        public void DeliverySavesApprovalAreaBranchOptionsAndSheetDaysAndShowsThemAgain()
        {
            var page = Open<ProCode_DCM_DeliverySetting>("DeliverySetting.aspx");
            C<RadioButton>(page, "rdoExchangeBrachY").Checked = true;
            C<RadioButton>(page, "rdoExchangeBrachN").Checked = false;
            C<RadioButton>(page, "rdoDeliveryOnlyAreaBranchY").Checked = true;
            C<RadioButton>(page, "rdoDeliveryOnlyAreaBranchN").Checked = false;
            C<CheckBox>(page, "cbxDY").Checked = false;
            // only_show_areabranch packs the area-branch switch followed by cbxDY, cbxDO, cbxAP
            // and cbxExcept. The values set here give "1/0/1/0/1".
            C<CheckBox>(page, "cbxDO").Checked = true;
            C<CheckBox>(page, "cbxAP").Checked = false;
            C<CheckBox>(page, "cbxExcept").Checked = true;
            // "07" is stored and shown again as "7", so the day count is converted to a number
            // before saving.
            C<TextBox>(page, "txtDYSheetDate").Text = "07";
            Click(page);

            Assert.True(SiteHarness.ScriptContains(page, "保存成功"));
            Assert.Equal(new[] { "1", "1/0/1/0/1", "7" }, new[] { Sys("trans_appr_hq"), Sys("only_show_areabranch"), Sys("dy_sheet_validday") });
            // The area-branch log line carries the whole packed value in both its text and its
            // value.
            Assert.Contains("配送设置|调拨时只显示当前区域门店：启用1/0/1/0/1|启用1/0/1/0/1", Log());
            Assert.Contains("配送设置|要货单有效天数(天)：7|7", Log());

            page = Open<ProCode_DCM_DeliverySetting>("DeliverySetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoExchangeBrachY").Checked);
            Assert.True(C<RadioButton>(page, "rdoDeliveryOnlyAreaBranchY").Checked);
            Assert.True(C<CheckBox>(page, "cbxDO").Checked && C<CheckBox>(page, "cbxExcept").Checked);
            Assert.False(C<CheckBox>(page, "cbxDY").Checked);
            Assert.Equal("7", C<TextBox>(page, "txtDYSheetDate").Text);
        }

        [Fact]
        public void DeliveryShowsAMissingAreaBranchSettingAsOffAndSavesItOff()
        {
            // Deleting the row checks what the page does when the variable is absent: the N radio
            // is checked on load, and the save writes a value starting with "0/".
            Exec("DELETE FROM t_sys_system WHERE sys_var_id = 'only_show_areabranch'");
            var page = Open<ProCode_DCM_DeliverySetting>("DeliverySetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoDeliveryOnlyAreaBranchN").Checked);
            Assert.False(C<RadioButton>(page, "rdoDeliveryOnlyAreaBranchY").Checked);
            Click(page);
            Assert.StartsWith("0/", Sys("only_show_areabranch"));
        }

        [Fact]
        public void SaleSavesPriceOptionsAndTheFormattedRoundingLimitAndShowsThemAgain()
        {
            // The money-type items are given so that "0.5" can be selected and found again on
            // reload.
            string[] moneyTypes = { "0", "1.0", "0.1", "0.5", "0.05", "0.9" };
            var page = Open<ProCode_Rtm_SaleSetting>("SaleSetting.aspx", p => Items(p, "ddlMoneyType", moneyTypes));
            C<RadioButton>(page, "rdoSpePriceSingleY").Checked = true;
            C<RadioButton>(page, "rdoSpePriceSingleN").Checked = false;
            C<DropDownList>(page, "ddlMoneyType").SelectedValue = "0.5";
            // "2.5" is stored and shown with two decimals as "2.50", and the log uses the same
            // formatted value.
            C<TextBox>(page, "txtPosChgAmt").Text = "2.5";
            C<CheckBox>(page, "chkCardNo").Checked = true;
            Click(page);

            Assert.Equal(new[] { "1", "0.5", "2.50" }, new[] { Sys("pos_speprice_single"), Sys("pos_dct_max"), Sys("pos_chg_amt") });
            Assert.Contains("销售设置|抹零不允许超过：2.50|2.50", Log());

            page = Open<ProCode_Rtm_SaleSetting>("SaleSetting.aspx", p => Items(p, "ddlMoneyType", moneyTypes));
            Assert.True(C<RadioButton>(page, "rdoSpePriceSingleY").Checked);
            Assert.Equal("0.5", C<DropDownList>(page, "ddlMoneyType").SelectedValue);
            Assert.Equal("2.50", C<TextBox>(page, "txtPosChgAmt").Text);
        }

        [Fact]
        public void SaleRefusesAnEmptyMemberSearchRange()
        {
            // Seeding "1.00" shows that the amount of 9 typed below is not saved when the page
            // refuses.
            SetSys("pos_chg_amt", "1.00");
            var page = Open<ProCode_Rtm_SaleSetting>("SaleSetting.aspx", p => Items(p, "ddlMoneyType", "0"));
            // Unticking all six member search boxes leaves the search range empty, which is what
            // the page refuses.
            foreach (string id in new[] { "chkCardID", "chkCardNo", "chkMobile", "chkTel", "chkVipName", "chkVipZJM" })
            {
                C<CheckBox>(page, id).Checked = false;
            }
            C<TextBox>(page, "txtPosChgAmt").Text = "9";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "至少需选择其中一项"));
            Assert.Equal("1.00", Sys("pos_chg_amt"));
            // Nothing is logged, so the refusal comes before any write.
            Assert.Empty(Log());
        }

        /// <summary>
        /// The item settings page needs five drop-downs filled before it loads, so every item test
        /// opens it through this helper.
        /// </summary>
        private static ProCode_Bas_ItemSetting OpenItemSetting()
        {
            return Open<ProCode_Bas_ItemSetting>("ProCode_Bas_ItemSetting.aspx", p =>
            {
                Items(p, "ddlItemNoPreType", "0", "1");
                Items(p, "ddlPris", "0", "1", "2", "3");
                Items(p, "ddlItemType", "1", "2", "3", "4", "5", "6");
                Items(p, "ddlVipPriceNum", "0", "1", "2", "3", "4", "5");
                Items(p, "ddlWsPriceNum", "0", "1", "2", "3", "4", "5", "6", "7", "8");
            });
        }

        [Fact]
        public void ItemSavesACustomAttributeAndTheJoinDieOutOptionAndShowsThemAgain()
        {
            var page = OpenItemSetting();
            C<RadioButton>(page, "rdoItemTypeZDY1Y").Checked = true;
            C<RadioButton>(page, "rdoItemTypeZDY1N").Checked = false;
            // The name is trimmed when stored as "1/颜色" but logged as typed, with its spaces.
            C<TextBox>(page, "txtTypeName1").Text = " 颜色 ";
            C<RadioButton>(page, "rdoItemDieOutWithJoinGroupY").Checked = true;
            C<RadioButton>(page, "rdoItemDieOutWithJoinGroupN").Checked = false;
            Click(page);

            Assert.True(SiteHarness.ScriptContains(page, "保存成功"));
            // The custom attribute is stored as switch/name, and join_h_item_dieout holds the
            // die-out option.
            Assert.Equal(new[] { "1/颜色", "1" }, new[] { Sys("item_pro_code1"), Sys("join_h_item_dieout") });
            Assert.Contains("商品设置|设置 -- 属性1,值为： 颜色 |启用", Log());

            page = OpenItemSetting();
            Assert.True(C<RadioButton>(page, "rdoItemTypeZDY1Y").Checked);
            Assert.Equal("颜色", C<TextBox>(page, "txtTypeName1").Text);
            Assert.True(C<RadioButton>(page, "rdoItemDieOutWithJoinGroupY").Checked);
        }

        [Fact]
        public void ItemRefusesAnAttributeNameUsedTwice()
        {
            // item_pro_code2 starts at "0", so finding it unchanged after the refusal shows
            // nothing was written.
            SetSys("item_pro_code2", "0");
            var page = OpenItemSetting();
            // Attributes 1 and 2 are both switched on with the same name, which triggers the
            // duplicate check.
            foreach (string n in new[] { "1", "2" })
            {
                C<RadioButton>(page, "rdoItemTypeZDY" + n + "Y").Checked = true;
                C<RadioButton>(page, "rdoItemTypeZDY" + n + "N").Checked = false;
                C<TextBox>(page, "txtTypeName" + n).Text = "尺码";
            }
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "自定义属性名称【尺码】已重用"));
            Assert.Equal("0", Sys("item_pro_code2"));
        }
    }
}
