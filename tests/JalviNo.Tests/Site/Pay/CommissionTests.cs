/*
 * Exercises the commission pages against the database: class, brand and item commission input,
 * list, copy and delete pages, the percentage settings page, and the rebate run. Every test row
 * uses codes beginning K20. The constructor seeds two branches, two classes and three items, and
 * CleanUp clears those rows by branch, item and class prefix before each test and on Dispose. List
 * pages need a session with a logged-in operator, which WithSession supplies when passed as Open's
 * callback. Other steps call page handlers directly through SiteHarness.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using EVMETOR.WebControl;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Pay
{
    public class CommissionTests : SettingsPage
    {
        public CommissionTests()
        {
            CleanUp();
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES ('K20A', N'K20甲店'), ('K20B', N'K20乙店')");
            Exec("INSERT INTO t_bd_item_cls (item_clsno, item_clsname) VALUES ('K2001', N'K20饮料'), ('K2002', N'K20零食')");
            // K20I1 and K20I2 share brand K20B1 but differ in class; K20I3 is in class K2002 with
            // no brand, which the rebate test relies on to reach the class rate.
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, item_clsno, item_brand, sale_price) VALUES " +
                "('K20I1', N'K20可乐', 'K2001', 'K20B1', 30), ('K20I2', N'K20薯片', 'K2002', 'K20B1', 10), ('K20I3', N'K20饼干', 'K2002', '', 10)");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            // Each listed table is cleared by its branch_no, so the sale, rebate and commission
            // rows of both K20 branches go first and the branches themselves last.
            foreach (string table in new[] { "t_bd_duduct_cls_set", "t_bd_deduct_brand_set", "t_bd_deduct_item_set", "t_pc_branch_price", "t_rm_saleflow", "t_rm_rebate_detail", "t_rm_rebate_flow", "t_bd_branch_info" })
            {
                Exec("DELETE FROM " + table + " WHERE branch_no LIKE 'K20%'");
            }
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'K20%'");
            Exec("DELETE FROM t_bd_item_cls WHERE item_clsno LIKE 'K20%'");
            // The run record that GetDudctSheetNo writes carries a DM number rather than a K20
            // code, so it is cleared by the test operator's id instead.
            Exec("DELETE FROM t_bd_deduct_condrcd WHERE oper_id = @id", P("@id", OperId));
        }

        /// <summary>The request's session, as the host gives a page that uses it, holding the login.</summary>
        private static void WithSession()
        {
            // Adds an in-process, cookieless session with a timeout of 20 to the current request,
            // since the list pages read the login from the session; LogIn then puts the operator
            // in it.
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("K20", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseUri, SessionStateMode.InProc, false));
            SiteHarness.LogIn(OperId);
        }

        [Fact]
        public void AClassCommissionIsSetListedForItsBranchAndCopiedToAnother()
        {
            var input = Open<ProCode_Rtm_DuductClsInput>("DuductClsInput.aspx", null, "menuId=T5&type=1&branch_no=K20A&branch_name=K20甲店&item_clsno=K2001&item_clsname=K20饮料");
            // An empty discount must fail the save; the same page object is then corrected and
            // saved again.
            C<TextBox>(input, "txtDiscount").Text = "";
            Click(input);
            Assert.True(SiteHarness.ScriptContains(input, "保存失败"));
            C<TextBox>(input, "txtDiscount").Text = "0.05";
            C<TextBox>(input, "txtMomo").Text = "K20备注";
            Click(input);
            Assert.True(SiteHarness.ScriptContains(input, "保存成功"));

            var list = Open<ProCode_Rtm_DuductClsSet>("DuductClsSet.aspx", p => WithSession());
            TreeView tree = C<TreeView>(list, "TVVipType");
            // The branches hang under the tree's first root node; selecting K20A and calling the
            // changed handler by hand fills the grid with that branch's class rates.
            tree.Nodes[0].ChildNodes.Cast<TreeNode>().Single(n => n.Value == "K20A").Select();
            SiteHarness.Call(list, "TVVip_Type_SelectedNodeChanged", list, EventArgs.Empty);
            // The rate 0.05 comes back as 0.0500, with four decimals, and is compared as that
            // text.
            Assert.Equal(new[] { "K20A|K20甲店|K2001|K20饮料|0.0500|K20备注" }, C<GridViewEx>(list, "gvVipInfoList").DtSource.Rows.Cast<DataRow>()
                .Select(r => r["branch_no"] + "|" + r["branch_name"] + "|" + r["item_clsno"] + "|" + r["item_clsname"] + "|" + r["cls_rate"] + "|" + r["memo"]));

            var copy = Open<ProCode_Rtm_DuductClsCopy>("DuductClsCopy.aspx", null, "menuId=T5&type=2&branch_no=K20A");
            // K20Z is not a branch, so its copy fails and the message names it, while K20A (the
            // source itself) and K20B go through.
            C<TextBox>(copy, "ucWarehouse").Text = "K20A|K20B|K20Z";
            Click(copy);
            Assert.True(SiteHarness.ScriptContains(copy, "[K20Z]门店复制失败"));
            // K20A still has one row, so copying onto the source branch adds no duplicate; K20B
            // gets the same class and rate.
            Assert.Equal(new[] { "K20A|K2001|0.0500", "K20B|K2001|0.0500" }, Query("SELECT branch_no, item_clsno, cls_rate FROM t_bd_duduct_cls_set WHERE branch_no LIKE 'K20%' ORDER BY branch_no")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]));
        }

        [Fact]
        public void ABrandCommissionIsListedUnderItsBranchAndDeleted()
        {
            // Two branches carry the same brand, so the list must filter by the selected branch.
            Exec("INSERT INTO t_bd_deduct_brand_set (branch_no, item_brand, brand_rate, memo) VALUES ('K20A', 'K20B1', 0.02, ''), ('K20B', 'K20B1', 0.03, '')");
            var list = Open<ProCode_Rtm_DuductBrandSet>("DuductBrandSet.aspx", p => WithSession());
            C<TreeView>(list, "TVVipType").Nodes[0].ChildNodes.Cast<TreeNode>().Single(n => n.Value == "K20B").Select();
            SiteHarness.Call(list, "TVVip_Type_SelectedNodeChanged", list, EventArgs.Empty);
            Assert.Equal(new[] { "K20B|K20乙店|K20B1|0.0300" }, C<GridViewEx>(list, "gvVipInfoList").DtSource.Rows.Cast<DataRow>()
                .Select(r => r["branch_no"] + "|" + r["branch_name"] + "|" + r["item_brand"] + "|" + r["brand_rate"]));

            // hidCardID carries the row key as the branch number followed by query-style
            // branch_name and item_brand parts, which btnDelete_Click reads to pick the row.
            C<TextBox>(list, "hidCardID").Text = "K20B&branch_name=K20乙店&item_brand=K20B1";
            Click(list, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(list, "删除成功"));
            // Only K20B's row goes; K20A's row with the same brand stays.
            Assert.Equal(new[] { "K20A" }, Query("SELECT branch_no FROM t_bd_deduct_brand_set WHERE branch_no LIKE 'K20%'").Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        }

        [Fact]
        public void AnItemCommissionAmountAboveTheBranchPriceIsRefusedAndACopyOntoItsOwnBranchToo()
        {
            const string query = "menuId=T5&type=1&branch_no=K20A&branch_name=K20甲店&item_no=K20I1&item_name=K20可乐";
            var input = Open<ProCode_Rtm_DuductItemInput>("DuductItemInput.aspx", null, query);
            C<RadioButton>(input, "rdoDpfmTypeB").Checked = false;
            // Switching to the J type makes the discount an amount rather than a rate; the final
            // query shows it stored as dpfm_type 1.
            C<RadioButton>(input, "rdoDpfmTypeJ").Checked = true;
            // Text that is not a number must fail the save.
            C<TextBox>(input, "txtDiscount").Text = "五十";
            Click(input);
            Assert.True(SiteHarness.ScriptContains(input, "保存失败"));
            C<TextBox>(input, "txtDiscount").Text = "50";
            Click(input);
            // 50 is above the item's sale price of 30, and there is no branch price yet, so the
            // amount is refused.
            Assert.True(SiteHarness.ScriptContains(input, "商品提成金额大于机构的零售价"));
            // A branch price of 60 for K20A lifts the limit above 50, so the same page now saves.
            Exec("INSERT INTO t_pc_branch_price (branch_no, item_no, sale_price) VALUES ('K20A', 'K20I1', 60)");
            Click(input);
            Assert.True(SiteHarness.ScriptContains(input, "保存成功"));

            var copy = Open<ProCode_Rtm_DuductItemCopy>("DuductItemCopy.aspx", null, "menuId=T5&branch_no=K20A");
            // The source branch comes from the query, so choosing K20A again as the target is
            // refused.
            C<Controls_UCBranchNo>(copy, "ucWarehouse").objNo.Text = "K20A";
            Click(copy);
            Assert.True(SiteHarness.ScriptContains(copy, "被复制的分店与复制的分店不能相同"));
            C<Controls_UCBranchNo>(copy, "ucWarehouse").objNo.Text = "K20B";
            // K20I1 is in class K2001, so a K2002 filter leaves nothing to copy.
            C<Controls_UCBaseCode>(copy, "txtItemCls").objNo.Text = "K2002";
            Click(copy);
            Assert.True(SiteHarness.ScriptContains(copy, "没有符合条件的数据被复制"));
            // K20 is no class itself but K2001 begins with it, and with it the row is copied.
            C<Controls_UCBaseCode>(copy, "txtItemCls").objNo.Text = "K20";
            Click(copy);
            Assert.True(SiteHarness.ScriptContains(copy, "复制成功"));
            Assert.Equal(new[] { "K20A|1|50.0000", "K20B|1|50.0000" }, Query("SELECT branch_no, dpfm_type, item_rate FROM t_bd_deduct_item_set WHERE item_no = 'K20I1' ORDER BY branch_no")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]));
        }

        [Fact]
        public void CommissionPercentagesAreSavedAndASaleRateOutOfRangeIsRefused()
        {
            var page = Open<ProCode_Rtm_PercentageSetting>("ProCode_Rtm_PercentageSetting.aspx");
            C<RadioButton>(page, "RadioButton4").Checked = false;
            C<RadioButton>(page, "RadioButton2").Checked = true;
            // RadioButton2 is the chosen mode; a sale rate of 1.5 lies outside 0 to 1 and is
            // refused.
            C<TextBox>(page, "txtSaleRate").Text = "1.5";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "请设置0到1之间的小数"));
            C<TextBox>(page, "txtSaleRate").Text = "0.35";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "保存成功"));

            // A fresh page reads the saved settings back, showing that both the chosen mode and
            // the rate were stored.
            var again = Open<ProCode_Rtm_PercentageSetting>("ProCode_Rtm_PercentageSetting.aspx");
            Assert.True(C<RadioButton>(again, "RadioButton2").Checked);
            Assert.Equal("0.35", C<TextBox>(again, "txtSaleRate").Text);
        }

        [Fact]
        public void RebatesOfTheBranchsSalesGoByItemThenBrandOrClassAndTheRunIsRecorded()
        {
            string day = DateTime.Today.ToString("yyyy-MM-dd");
            // Three sales at K20A worth 100, 200 and 300, and one at K20B that the K20A run must
            // leave out.
            Exec("INSERT INTO t_rm_saleflow (flow_no, branch_no, item_no, sale_money, oper_date) VALUES " +
                "('K20S1', 'K20A', 'K20I1', 100, @d), ('K20S2', 'K20A', 'K20I2', 200, @d), ('K20S3', 'K20A', 'K20I3', 300, @d), ('K20S4', 'K20B', 'K20I1', 400, @d)", P("@d", DateTime.Now));
            // Sheet K20R1 gives K20A an item rate of 10 for K20I1 (type 1), a class rate of 5 for
            // K2002 (type 2) and a brand rate of 3 for K20B1 (type 3).
            Exec("INSERT INTO t_rm_rebate_detail (sheet_no, branch_no, type_no, item_no, rebate_rate) VALUES " +
                "('K20R1', 'K20A', '1', 'K20I1', 10), ('K20R1', 'K20A', '2', 'K2002', 5), ('K20R1', 'K20A', '3', 'K20B1', 3)");
            var page = Open<ProCode_Rtm_RebatePercentage>("RebatePercentage.aspx");

            // The check counts today's sale rows of K20A, which is three.
            Assert.Equal("3", SiteHarness.Call(page, "CheckSaleFlow", day, day, "K20A"));
            string deductNo = (string)SiteHarness.Call(page, "GetDudctSheetNo", day, day);
            Assert.StartsWith("DM", deductNo);
            // The run record keeps the begin date as the same yyyy-MM-dd text.
            Assert.Equal(day, Query("SELECT begin_date FROM t_bd_deduct_condrcd WHERE deduct_no = @no", P("@no", deductNo)).Rows[0][0]);

            // Runs the rebate over today for K20A under the new number; the string true reports
            // success.
            Assert.Equal("true", SiteHarness.Call(page, "RunDeduct", day, day, "K20A", deductNo, day, day, true));
            // Rates are percentages. K20S1 takes its item rate, 10% of 100 = 10. K20S2 matches
            // both class and brand and gets the brand's 3%, 200 × 3% = 6. K20S3 has no brand and
            // falls to the class's 5%, 300 × 5% = 15.
            Assert.Equal(new[] { "K20S1|K20I1|10|10.0000|1", "K20S2|K20I2|3|6.0000|3", "K20S3|K20I3|5|15.0000|2" },
                Query("SELECT sheet_no, item_no, rebate_rate, rebate_amt, type_no FROM t_rm_rebate_flow WHERE branch_no = 'K20A' ORDER BY sheet_no")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2] + "|" + r[3] + "|" + r[4]));
        }
    }
}
