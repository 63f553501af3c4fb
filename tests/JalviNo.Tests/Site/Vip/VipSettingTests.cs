/*
 * Tests the member business settings page through its own handlers, checking each system setting
 * it writes with Sys. A save packs related controls into single settings such as "2/1/95". Enabled
 * custom attributes are written as base code types, and the constructor snapshots those types so
 * Dispose can restore them. Further tests check refusals for unnamed or uncounted options, the
 * upgrade toggle clearing downgrade, and restoring defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// Member business settings (VipSetting) through the page's own handlers: saved, logged and shown again, the
    /// custom attributes kept as code types, defaults restored, and an enabled annual card or attribute left unnamed refused.
    /// </summary>
    public class VipSettingTests : SettingsPage
    {
        /// <summary>
        /// The thirteen code types the custom attributes map to. The same list is written out in
        /// the SQL of Dispose and CodeTypeRows.
        /// </summary>
        private static readonly string[] CodeTypes = { "V1", "V2", "V3", "V4", "V5", "V6", "V7", "V8", "V9", "V0", "d1", "d2", "d3" };
        private readonly List<DataRow> _codeTypes;

        public VipSettingTests()
        {
            // Snapshot taken before the test. Dispose deletes the thirteen types and reinserts
            // this snapshot, undoing any V1 the save created or renamed.
            _codeTypes = CodeTypeRows().Rows.Cast<DataRow>().ToList();
        }

        public override void Dispose()
        {
            Exec("DELETE FROM t_bd_base_code_type WHERE type_no IN ('V1', 'V2', 'V3', 'V4', 'V5', 'V6', 'V7', 'V8', 'V9', 'V0', 'd1', 'd2', 'd3')");
            foreach (DataRow row in _codeTypes)
            {
                Exec("INSERT INTO t_bd_base_code_type (type_no, type_name) VALUES (@no, @name)", P("@no", row[0]), P("@name", row[1]));
            }
            base.Dispose();
        }

        private static DataTable CodeTypeRows()
        {
            return Query("SELECT type_no, type_name FROM t_bd_base_code_type WHERE type_no IN ('V1', 'V2', 'V3', 'V4', 'V5', 'V6', 'V7', 'V8', 'V9', 'V0', 'd1', 'd2', 'd3') ORDER BY type_no");
        }

        private static ProCode_Vip_VipSetting OpenSetting()
        {
            // The drop-down lists get the values the tests select, so SelectedValue can find them.
            return Open<ProCode_Vip_VipSetting>("VipSetting.aspx", p =>
            {
                Items(p, "ddlVipPrice", "1", "2", "3");
                Items(p, "ddlVipType", "0", "1");
            });
        }

        /// <summary>
        /// Sets both buttons of a yes/no pair to opposite states, so a pair never has both or
        /// neither checked.
        /// </summary>
        private static void Check(ProCode_Vip_VipSetting page, string yes, string no, bool on)
        {
            C<RadioButton>(page, yes).Checked = on;
            C<RadioButton>(page, no).Checked = !on;
        }

        [Theory]
        [InlineData("VipSetting.aspx", typeof(ProCode_Vip_VipSetting))]
        [InlineData("ScoreDiscount.aspx", typeof(ProCode_Vip_ScoreDiscount))]
        public void MarkupNamesTheClassItsControlsAndHandlers(string aspx, Type page)
        {
            using (var check = new Basic.BasicMarkupTests())
            {
                check.MarkupNamesTheClassItsControlsAndHandlers(aspx, page);
            }
        }

        [Fact]
        public void SettingsAreSavedLoggedAndShownAgain()
        {
            var page = OpenSetting();
            Check(page, "rdo3", "rdo3_2", true);
            Check(page, "radoVipSaleRebate_Y", "radoVipSaleRebate_N", true);
            Check(page, "rdoPlusAutoUpgrade_Y", "rdoPlusAutoUpgrade_N", true);
            Check(page, "rdoPlusAutoDowngrade_Y", "rdoPlusAutoDowngrade_N", false);
            C<TextBox>(page, "txtVipBrith").Text = "7";
            C<DropDownList>(page, "ddlVipPrice").SelectedValue = "2";
            C<DropDownList>(page, "ddlVipType").SelectedValue = "1";
            C<TextBox>(page, "txtVipZK").Text = "95";
            Check(page, "yearDegreeY", "yearDegreeN", true);
            C<TextBox>(page, "yearDegreeNum").Text = "3";
            Check(page, "rdoPro1Y", "rdoPro1N", true);
            C<TextBox>(page, "txtTypeName1").Text = "V38爱好";
            Check(page, "rdoDate2Y", "rdoDate2N", false);
            // The success message goes through ScriptManager (dropped here, as the page has none); no refusal shows.
            Click(page);
            Assert.False(SiteHarness.ScriptContains(page, "alert("));

            // "1/0" is auto-upgrade on with downgrade off. "2/1/95" is price 2, type 1 and
            // discount 95. "1/3" is the annual card with 3 times. "1/V38爱好" is attribute 1 on with
            // its name, and spec date 2 off is "0".
            Assert.Equal(new[] { "1", "1", "1/0", "7", "2/1/95", "1/3", "1/V38爱好", "0" },
                new[] { "pos_vipno_visible", "sale_vip_rebate", "plus_auto_vip_type", "vip_bthtip_days", "vip_birthday_price", "annualcard_flag", "annex_property1", "vip_spec_date2" }.Select(Sys));
            // V1 is the only one of the thirteen code types left, carrying attribute 1's name.
            Assert.Equal(new[] { "V1|V38爱好" }, CodeTypeRows().Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1]));
            Assert.Contains(Log(), l => l.Contains("会员业务设置") && l.Contains("前台会员号不可见：启用"));

            // A new page loads every saved value back into its control.
            page = OpenSetting();
            Assert.True(C<RadioButton>(page, "rdo3").Checked);
            Assert.True(C<RadioButton>(page, "radoVipSaleRebate_Y").Checked);
            Assert.Equal("7", C<TextBox>(page, "txtVipBrith").Text);
            Assert.Equal(new[] { "2", "1", "95" }, new[] { C<DropDownList>(page, "ddlVipPrice").SelectedValue, C<DropDownList>(page, "ddlVipType").SelectedValue, C<TextBox>(page, "txtVipZK").Text });
            Assert.True(C<RadioButton>(page, "yearDegreeY").Checked);
            Assert.Equal("3", C<TextBox>(page, "yearDegreeNum").Text);
            Assert.True(C<RadioButton>(page, "rdoPro1Y").Checked);
            Assert.Equal("V38爱好", C<TextBox>(page, "txtTypeName1").Text);
            Assert.False(C<RadioButton>(page, "rdoDate2Y").Checked);
        }

        [Fact]
        public void AnEnabledAnnualCardWithoutCountOrAttributeWithoutNameIsRefused()
        {
            // annex_property1 starts at 0, so a refused save can be seen to leave it unchanged.
            SetSys("annex_property1", "0");
            var page = OpenSetting();
            Check(page, "yearDegreeY", "yearDegreeN", true);
            // The annual card is on with an empty count, which is refused before attribute 1 is
            // saved.
            C<TextBox>(page, "yearDegreeNum").Text = "";
            Check(page, "rdoPro1Y", "rdoPro1N", true);
            C<TextBox>(page, "txtTypeName1").Text = "V38爱好";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "次数不可为空"));
            Assert.Equal("0", Sys("annex_property1"));

            page = OpenSetting();
            Check(page, "rdoPro1Y", "rdoPro1N", true);
            C<TextBox>(page, "txtTypeName1").Text = "";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "名称不可为空"));
            Assert.Equal("0", Sys("annex_property1"));
        }

        [Fact]
        public void TurningAutoUpgradeOffSavesDowngradeOffToo()
        {
            SetSys("plus_auto_vip_type", "1/1");
            var page = OpenSetting();
            Check(page, "rdoPlusAutoUpgrade_Y", "rdoPlusAutoUpgrade_N", false);
            // The CheckedChanged handler runs before the save, so turning upgrade off also clears
            // downgrade: "1/1" becomes "0/0".
            Click(page, "rdoPlusAutoUpgrade_Y_CheckedChanged");
            Click(page);
            Assert.Equal("0/0", Sys("plus_auto_vip_type"));
        }

        [Fact]
        public void DefaultsAreRestored()
        {
            SetSys("pos_vipno_visible", "1");
            SetSys("vip_birthday_price", "3/1/80");
            var page = OpenSetting();
            Assert.True(C<RadioButton>(page, "rdo3").Checked);
            // Restoring writes pos_vipno_visible 0 and vip_birthday_price "1/0/100" and reloads
            // the controls: rdo3 is cleared and the discount shows 100.
            Click(page, "btnDefault_Click");
            Assert.True(SiteHarness.ScriptContains(page, "还原默认成功"));
            Assert.Equal(new[] { "0", "1/0/100" }, new[] { Sys("pos_vipno_visible"), Sys("vip_birthday_price") });
            Assert.False(C<RadioButton>(page, "rdo3").Checked);
            Assert.Equal("100", C<TextBox>(page, "txtVipZK").Text);
        }
    }
}
