using System.Web.UI.WebControls;
using Xunit;

namespace JalviNo.Tests.Site
{
    public class BusinessSettingsTests : SettingsPage
    {
        [Fact]
        public void StoredSavesEachSwitchAndShowsItAgain()
        {
            SetSys("jc_allow_all", "0");
            var page = Open<ProCode_Vip_StoredSetting>("StoredSetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoJCAllowAllN").Checked);
            C<RadioButton>(page, "rdoJCAllowAllY").Checked = true;
            C<RadioButton>(page, "rdoXCreverseY").Checked = true;
            Click(page);

            Assert.Equal("1", Sys("jc_allow_all"));
            Assert.Equal("1", Sys("XCreverse"));
            Assert.Equal("0", Sys("jc_return_shp"));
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
            var page = Open<ProCode_Pur_PurchaseSetting>("ProCode_Pur_PurchaseSetting.aspx", p => Items(p, "ddlPris", "0", "1"));
            C<TextBox>(page, "txtSheetDate").Text = "45";
            C<TextBox>(page, "txtPayDate").Text = "20";
            C<RadioButton>(page, "rdoMainSupperN").Checked = true;
            C<RadioButton>(page, "rdoMainSupperY").Checked = false;
            C<RadioButton>(page, "rdoSupNoY").Checked = true;
            C<RadioButton>(page, "rdoSupNoN").Checked = false;
            C<DropDownList>(page, "ddlPris").SelectedIndex = 0;
            C<TextBox>(page, "txtPreNum2").Text = "01";
            C<TextBox>(page, "txtSubNo").Text = "6";
            C<TextBox>(page, "txtSubNum").Text = "1";
            Click(page);

            Assert.Equal(new[] { "45", "20", "0", "gd/01/1/6" },
                new[] { Sys("Order_Valid_Day"), Sys("external_acc"), Sys("supitem_ctrl"), Sys("bi_auto_sup_set") });
            Assert.Contains("采购设置|设置采购订单有效天数为：45|45", Log());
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
            C<TextBox>(page, "txtSheetDate").Text = " ";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "采购订单有效天数不能为空"));
            Assert.Equal("30", Sys("Order_Valid_Day"));
            Assert.Empty(Log());

            page = Open<ProCode_Pur_PurchaseSetting>("ProCode_Pur_PurchaseSetting.aspx", p => Items(p, "ddlPris", "0", "1"));
            C<RadioButton>(page, "rdoSupNoY").Checked = true;
            C<DropDownList>(page, "ddlPris").SelectedIndex = 0;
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
            C<CheckBox>(page, "chkTip").Checked = true;
            C<CheckBox>(page, "chkNoApprove").Checked = true;
            C<RadioButton>(page, "rdoSupNoY").Checked = true;
            C<RadioButton>(page, "rdoSupNoN").Checked = false;
            C<DropDownList>(page, "ddlPris").SelectedIndex = 1;
            C<TextBox>(page, "txtPreNum1").Text = "2";
            C<TextBox>(page, "txtSubNo").Text = "6";
            C<TextBox>(page, "txtSubNum").Text = "1";
            Click(page);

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
            Assert.Equal(1, C<DropDownList>(page, "ddlPris").SelectedIndex);
            Assert.Equal("2", C<TextBox>(page, "txtPreNum1").Text);
            Assert.Equal("15", C<TextBox>(page, "txtSheetDate").Text);
        }

        [Fact]
        public void WareHouseSavesTheLowStockTipWithItsHeadquartersOptionAndShowsItAgain()
        {
            var page = Open<ProCode_Stm_WareHouseSetting>("ProCode_Stm_WareHouseSetting.aspx");
            C<RadioButton>(page, "rdoStoreY").Checked = true;
            C<RadioButton>(page, "rdoStoreN").Checked = false;
            C<RadioButton>(page, "rdoTips1").Checked = false;
            C<RadioButton>(page, "rdoTips2").Checked = true;
            C<CheckBox>(page, "cbxTips").Checked = true;
            C<RadioButton>(page, "rdoStockQueryY").Checked = true;
            C<RadioButton>(page, "rdoStockQueryN").Checked = false;
            Click(page);

            Assert.Equal(new[] { "2", "1", "1" }, new[] { Sys("prompt_zero"), Sys("prompt_zero_OnlyHQ"), Sys("Look_Other_Stock") });
            Assert.Equal(5, Log().Count);
            Assert.Equal("仓库设置|商品出库时，库存量不足时提示：启用|启用", Log()[2]);

            page = Open<ProCode_Stm_WareHouseSetting>("ProCode_Stm_WareHouseSetting.aspx");
            Assert.True(C<RadioButton>(page, "rdoTips2").Checked);
            Assert.True(C<CheckBox>(page, "cbxTips").Checked);
            Assert.True(C<CheckBox>(page, "cbxTips").Enabled);
            Assert.True(C<RadioButton>(page, "rdoStockQueryY").Checked);
        }

        [Fact]
        public void YouzanSavesTheAppKeysMaskingTheSecretsInTheLogAndShowsThemAgain()
        {
            var page = Open<ProCode_Weixin_YZSystemSettingNew>("YZSystemSettingNew.aspx");
            C<TextBox>(page, "txtAppID").Text = "app1 ";
            C<TextBox>(page, "txtAppSecert").Text = "s3cret";
            C<TextBox>(page, "txtBranchNo").Text = "42";
            C<TextBox>(page, "txtToken").Text = "tok";
            Click(page);

            Assert.Equal(new[] { "app1", "s3cret", "42", "tok" }, new[] { Sys("yz_appid"), Sys("yz_appsecert"), Sys("yz_branchno"), Sys("yz_token") });
            Assert.Equal(new[] { "系统设置|有赞APP应用ID：app1 |app1 ", "系统设置|有赞APP应用密钥：******|******", "系统设置|有赞APP有赞店铺ID：42|42", "系统设置|有赞APPtoken：******|******" }, Log());

            page = Open<ProCode_Weixin_YZSystemSettingNew>("YZSystemSettingNew.aspx");
            Assert.Equal("app1", C<TextBox>(page, "txtAppID").Text);
            Assert.Equal("tok", C<TextBox>(page, "txtToken").Text);
        }
    }
}
