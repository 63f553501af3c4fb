/*
 * Tests the points discount tiers through the two pages' own handlers, with the database as the
 * only shared state. The input page is opened by query string: type=2 with a type and points loads
 * an existing tier, and type=1 opens an empty one. On the list page the tiers are listed, printed
 * into the session, opened for editing and deleted, with hidden text boxes carrying the chosen
 * tier between clicks. Every test reads its results back with Query and only touches the V21D and
 * V38-prefixed rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// A points discount tier edited and a repeated tier refused through ScoreDiscountInput's own handlers; the tiers
    /// listed, opened for editing only under a discount level, and deleted through ScoreDiscount's.
    /// </summary>
    public class ScoreDiscountTests : SettingsPage
    {
        public ScoreDiscountTests()
        {
            // The constructor and Dispose both clear the test's rows, so rows left by a failed run
            // cannot add tiers to the grid or trip the duplicate check.
            CleanUp();
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            // The tiers are deleted before the types they belong to.
            Exec("DELETE FROM t_rm_vip_discount WHERE vip_type = 'V21D' OR vip_type LIKE 'V38%'");
            Exec("DELETE FROM t_rm_vip_type WHERE type_id = 'V21D' OR type_id LIKE 'V38%'");
        }

        [Fact]
        public void ATierIsEditedUnderItsOldPointsAndARepeatedTierRefused()
        {
            Exec("INSERT INTO t_rm_vip_type (type_id, type_name) VALUES ('V21D', N'V21折扣')");
            Exec("INSERT INTO t_rm_vip_discount (vip_type, acc_num, acc_disc) VALUES ('V21D', 100, 0.9)");
            // type=2 with type_id and acc_num opens the stored 100-point tier, and its 0.9 shows
            // as 90. The type list is locked, so only the points and the discount can change.
            var page = Open<ProCode_Vip_ScoreDiscountInput>("ScoreDiscountInput.aspx", null, "menuId=T5&type=2&type_id=V21D&acc_num=100");
            Assert.Equal(90m, decimal.Parse(C<TextBox>(page, "txtAccDisc").Text));
            Assert.False(C<DropDownList>(page, "ddlVipType").Enabled);

            C<TextBox>(page, "txtAccNum").Text = "200";
            C<TextBox>(page, "txtAccDisc").Text = "85";
            // The save rewrites the tier found under its old 100 points. Afterwards the one V21D
            // row holds 200 points, and the 85 entered becomes 0.85.
            Click(page);
            DataRow row = Query("SELECT acc_num, acc_disc FROM t_rm_vip_discount WHERE vip_type = 'V21D'").Rows[0];
            Assert.Equal(new[] { 200m, 0.85m }, new[] { Convert.ToDecimal(row[0]), Convert.ToDecimal(row[1]) });

            // btnInsert_Click switches the same page to a new tier. The type and the 200 points
            // now repeat the saved row, so the save alerts and the row count stays at one.
            Click(page, "btnInsert_Click");
            C<DropDownList>(page, "ddlVipType").SelectedValue = "V21D";
            C<TextBox>(page, "txtAccNum").Text = "200";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "已存在此会员积分折扣信息"));
            Assert.Equal(1, Query("SELECT vip_type FROM t_rm_vip_discount WHERE vip_type = 'V21D'").Rows.Count);
        }

        [Fact]
        public void PointsThatAreNoNumberAreRefusedWithAnAlert()
        {
            Exec("INSERT INTO t_rm_vip_type (type_id, type_name) VALUES ('V21D', N'V21折扣')");
            // type=1 opens an empty input page. "abc" as points must stop the save before any row
            // is written.
            var page = Open<ProCode_Vip_ScoreDiscountInput>("ScoreDiscountInput.aspx", null, "menuId=T5&type=1");
            C<DropDownList>(page, "ddlVipType").SelectedValue = "V21D";
            C<TextBox>(page, "txtAccNum").Text = "abc";
            C<TextBox>(page, "txtAccDisc").Text = "85";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "积分格式不正确"));
            Assert.Empty(Query("SELECT vip_type FROM t_rm_vip_discount WHERE vip_type = 'V21D'").Rows);
        }

        [Fact]
        public void TiersAreListedOpenedOnlyUnderADiscountLevelAndDeleted()
        {
            Exec("INSERT INTO t_rm_vip_type (type_id, type_name, sale_way) VALUES ('V38D', N'V38折扣', '1'), ('V38P', N'V38会员价', '0')");
            Exec("INSERT INTO t_rm_vip_discount (vip_type, acc_num, acc_disc) VALUES ('V38D', 100, 0.9), ('V38D', 500, 0.8), ('V38P', 100, 0.95)");
            var page = Open<ProCode_Vip_ScoreDiscount>("ScoreDiscount.aspx");
            // The grid's source holds every tier in the table, so only the V38 rows are compared.
            // acc_num comes back with two decimals, as "100.00".
            var tiers = C<EVMETOR.WebControl.GridViewEx>(page, "gvScoreDiscount").DtSource.Rows.Cast<DataRow>()
                .Where(r => r["vip_type"].ToString().StartsWith("V38")).Select(r => r["vip_type"] + "|" + r["type_name"] + "|" + r["acc_num"]);
            Assert.Equal(new[] { "V38D|V38折扣|100.00", "V38D|V38折扣|500.00", "V38P|V38会员价|100.00" }, tiers);

            // Printing hands all the tiers to ReportShow.aspx through the session.
            var session = new HttpSessionStateContainer("V38", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 10, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            // The harness context carries no session, so one is attached for the print click and
            // removed right after. The later clicks then run as before.
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, session);
            Click(page, "btnPrint_Click");
            Assert.Equal(3, ((EVMETOR.ISHOP4.BLL.CommReport)HttpContext.Current.Session["pintQryData"]).dtdata.Rows.Cast<DataRow>().Count(r => r["vip_type"].ToString().StartsWith("V38")));
            SessionStateUtility.RemoveHttpSessionStateFromContext(HttpContext.Current);

            // V38P was inserted with sale_way '0' and V38D with '1'. Opening a tier is refused for
            // the first and passes for the second.
            C<TextBox>(page, "hidTypeId").Text = "V38P";
            C<TextBox>(page, "hidAccNum").Text = "100";
            Click(page, "btnModify_Click");
            Assert.True(SiteHarness.ScriptContains(page, "V38P的优惠方式为非折扣类型"));
            // The dialog itself is opened by a ScriptManager script, which Mono drops on a page built without the markup's
            // ScriptManager; what shows is that the discount level passes the check.
            C<TextBox>(page, "hidTypeId").Text = "V38D";
            Click(page, "btnModify_Click");
            Assert.False(SiteHarness.ScriptContains(page, "V38D的优惠方式为非折扣类型"));

            // hidTypeId still holds V38D, so only the 500-point V38D tier is deleted. The handler
            // then empties hidTypeId, and the 100-point V38D and V38P tiers remain.
            C<TextBox>(page, "hidAccNum").Text = "500";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "删除成功"));
            Assert.Equal("", C<TextBox>(page, "hidTypeId").Text);
            Assert.Equal(new[] { "V38D|100.00", "V38P|100.00" }, Query("SELECT vip_type, acc_num FROM t_rm_vip_discount WHERE vip_type LIKE 'V38%' ORDER BY vip_type, acc_num")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1]));
        }
    }
}
