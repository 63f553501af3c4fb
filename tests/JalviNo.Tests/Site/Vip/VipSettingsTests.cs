/*
 * Drives the member settings pages in process through the SettingsPage helpers. Open builds a
 * page, C finds a control by id, and Click or SiteHarness.Call runs a handler; the checks then
 * read the script the page emitted or the database rows. The constructor clears every V21 row and
 * the 'default' setup row, then seeds level V21T and salesman V21S, and Dispose clears them again,
 * so each test starts from the same rows. Any new row a test writes needs a matching delete in
 * CleanUp.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// Member settings pages through their own handlers: new-member defaults, points given on a new member, points cleared.
    /// </summary>
    public class VipSettingsTests : SettingsPage
    {
        public VipSettingsTests()
        {
            // CleanUp runs first so rows left by an interrupted earlier run cannot clash with
            // these inserts or with the row counts below.
            CleanUp();
            // The level and salesman the defaults page checks against; V21X is never inserted, so
            // the refusal cases have an unknown code to use.
            Exec("INSERT INTO t_rm_vip_type (type_id, type_name) VALUES ('V21T', N'V21等级')");
            Exec("INSERT INTO t_rm_saleman (sale_id, sale_status) VALUES ('V21S', '1')");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        /// <summary>
        /// Deletes by V21 prefix or by fixed key, so it removes whatever any test in the class
        /// wrote. The 21021 points value matches the rule inserted in
        /// ThePointsToAmountRulesAreListed.
        /// </summary>
        private static void CleanUp()
        {
            // The new-member defaults are a single setup row keyed 'default'; removing it lets the
            // row count check see only what the test saved.
            Exec("DELETE FROM t_rm_vip_setup WHERE card_id = 'default'");
            Exec("DELETE FROM t_rm_vip_type WHERE type_id LIKE 'V21%'");
            Exec("DELETE FROM t_rm_saleman WHERE sale_id LIKE 'V21%'");
            Exec("DELETE FROM t_rm_vip_give_set WHERE vip_type LIKE 'V21%'");
            Exec("DELETE FROM t_rm_vip_info WHERE card_id LIKE 'V21%'");
            Exec("DELETE FROM t_rm_vip_acclist WHERE card_id LIKE 'V21%'");
            Exec("DELETE FROM t_vip_acctoamt_set WHERE vip_acc = 21021");
        }

        /// <summary>
        /// Fills level, salesman, sex, expiry and credit, then fires the insert handler; the
        /// returned page carries the script the handler registered, which the callers search for
        /// the result message.
        /// </summary>
        private static ProCode_Vip_NewVipDefault SaveDefault(string cardType, string saleId)
        {
            // The sex list is given its two items before load, so the selected value set below has
            // an item to match.
            var page = Open<ProCode_Vip_NewVipDefault>("NewVipDefault.aspx", p => Items(p, "vip_sex", "男", "女"));
            C<Controls_UCBaseCode>(page, "card_type").objNo.Text = cardType;
            C<Controls_UCBaseCode>(page, "sale_id").objNo.Text = saleId;
            C<RadioButtonList>(page, "vip_sex").SelectedValue = "女";
            C<Controls_UCCalendar>(page, "vip_end_date").Text = "2030-01-31";
            C<TextBox>(page, "vip_creditamt").Text = "150";
            Click(page, "btnInsert_Click");
            return page;
        }

        [Fact]
        public void NewMemberDefaultsAreSavedAndShownAgainAndAnUnknownLevelOrSalesmanIsRefused()
        {
            // The first save passes with lower-case v21s, so the salesman check matches it to
            // V21S. Saving twice still leaves one 'default' row, so the second save replaces the
            // first.
            Assert.True(SiteHarness.ScriptContains(SaveDefault("V21T", "v21s"), "保存成功"));
            Assert.True(SiteHarness.ScriptContains(SaveDefault("V21T", "V21S"), "保存成功"));
            Assert.Equal(1, Query("SELECT * FROM t_rm_vip_setup WHERE card_id = 'default'").Rows.Count);

            // Reopening the page reads the saved row back into the controls; StartsWith allows any
            // time part after the date.
            var page = Open<ProCode_Vip_NewVipDefault>("NewVipDefault.aspx", p => Items(p, "vip_sex", "男", "女"));
            Assert.Equal("V21T", C<Controls_UCBaseCode>(page, "card_type").objNo.Text);
            Assert.Equal("V21S", C<Controls_UCBaseCode>(page, "sale_id").objNo.Text);
            Assert.Equal("女", C<RadioButtonList>(page, "vip_sex").SelectedValue);
            Assert.StartsWith("2030-01-31", C<Controls_UCCalendar>(page, "vip_end_date").Text);

            // Each refusal swaps a single code for the absent V21X, so each message can be tied to
            // the level check alone or the salesman check alone.
            Assert.True(SiteHarness.ScriptContains(SaveDefault("V21X", "V21S"), "会员等级不存在"));
            Assert.True(SiteHarness.ScriptContains(SaveDefault("V21T", "V21X"), "营业员不存在"));
        }

        [Fact]
        public void PointsGivenOnANewMemberAreKeptByLevel()
        {
            var page = Open<ProCode_Vip_NewVipGiveAccSet>("NewVipGiveAccSet.aspx");
            var types = C<DropDownList>(page, "ddlviptype");
            types.SelectedValue = "V21T";
            C<RadioButton>(page, "radScoreY").Checked = true;
            C<TextBox>(page, "txtScoreVal").Text = "88";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "保存成功"));

            // The controls are cleared by hand and only the level change handler runs, so the
            // values seen next can come only from the row saved for V21T.
            C<RadioButton>(page, "radScoreY").Checked = false;
            C<TextBox>(page, "txtScoreVal").Text = "";
            SiteHarness.Call(page, "ddlviptype_SelectedIndexChanged", page, EventArgs.Empty);
            Assert.True(C<RadioButton>(page, "radScoreY").Checked);
            // The stored 88 comes back formatted with two decimals.
            Assert.Equal("88.00", C<TextBox>(page, "txtScoreVal").Text);
        }

        [Fact]
        public void PointsAreClearedOnlyWithTodaysPasswordAndOnlyForTheChosenLevel()
        {
            // V21C1 is on the chosen level with 120 points; V21C2 is on level V21U, which is not
            // chosen, with 30 points, and must stay unchanged.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_type, branch_no, acc_num) VALUES ('V21C1', 'V21C1', 'V21T', '0000', 120), ('V21C2', 'V21C2', 'V21U', '0000', 30)");
            var page = Open<ProCode_Vip_VipAccClear>("VipAccClear.aspx");
            // The level box is given a list of codes ending in a comma.
            C<Controls_UCBaseCode>(page, "txtVipType").objNo.Text = "V21T,";
            C<TextBox>(page, "txtPassword").Text = "19990101";
            Click(page, "btnSign_Click");
            // A password that is not today's date leaves the points at 120.
            Assert.Equal(120m, Query("SELECT acc_num FROM t_rm_vip_info WHERE card_id = 'V21C1'").Rows[0][0]);

            // The accepted password is today's date as yyyyMMdd, taken from the clock of the
            // machine running the test.
            C<TextBox>(page, "txtPassword").Text = DateTime.Now.ToString("yyyyMMdd");
            C<Controls_UCCalendar>(page, "vip_end_date").Text = "2029-06-30";
            Click(page, "btnSign_Click");
            // V21C1 drops to 0.00 and takes the new expiry, while V21C2 keeps 30.00 and no expiry.
            // A null date is written as an empty string so both rows compare as text.
            Assert.Equal(new[] { "V21C1|0.00|2029-06-30", "V21C2|30.00|" }, Query("SELECT card_id, acc_num, vip_end_date FROM t_rm_vip_info WHERE card_id LIKE 'V21%' ORDER BY card_id")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + (r[2] == DBNull.Value ? "" : ((DateTime)r[2]).ToString("yyyy-MM-dd"))));
            // The clearing leaves one ledger row for V21C1, with db_flag '-' and the 120.00
            // removed; no row is written for the other level.
            Assert.Equal(new[] { "V21C1|-|120.00" }, Query("SELECT card_id, db_flag, acc_num FROM t_rm_vip_acclist WHERE card_id LIKE 'V21%'")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]));
        }

        [Fact]
        public void ThePointsToAmountRulesAreListed()
        {
            // The unusual 21021 points value makes the row easy to find among existing rules and
            // easy to delete in CleanUp.
            Exec("INSERT INTO t_vip_acctoamt_set (card_type, vip_acc, vip_amt) VALUES ('0', 21021, 21)");
            var page = Open<ProCode_Vip_VipAcc2SavAmtRules>("VipAcc2SavAmtRules.aspx");
            // The grid's DataSource is read directly, so this checks the bound query and not the
            // rendered markup; both decimals come back with two places.
            var rules = (DataTable)C<EVMETOR.WebControl.GridViewEx>(page, "gv1").DataSource;
            Assert.Contains("21021.00|21.00", rules.Rows.Cast<DataRow>().Select(r => r["vip_acc"] + "|" + r["vip_amt"]));
        }

        [Fact]
        public void ABatchRewardValueMustBeAboveZero()
        {
            var page = Open<ProCode_Vip_VipBatchScoreEncourageVal>("VipBatchScoreEncourageVal.aspx");
            // A value of 0 gets the error message and no RetSelValue() call; a value of 5 passes,
            // and the page then emits that call.
            C<TextBox>(page, "txtPNum").Text = "0";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "积分奖励值需大于0"));
            Assert.False(SiteHarness.ScriptContains(page, "RetSelValue()"));
            C<TextBox>(page, "txtPNum").Text = "5";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "RetSelValue()"));
        }
    }
}
