/*
 * Drives the operator administration page and the operator log page end to end against the
 * database, through the SettingsPage base and the SiteHarness helpers that call page handlers by
 * name. Each test seeds rows whose ids start with B18 and opens a page. It then fills the hidden
 * text boxes the browser would normally set, calls the handler, and checks the grid's data source,
 * the emitted script or the tables themselves. The constructor and Dispose run the same cleanup,
 * so B18 rows left by an interrupted run are cleared before each test and the test's own rows
 * after it.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Basic
{
    public class OperatorTests : SettingsPage
    {
        public OperatorTests()
        {
            CleanUp();
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            // Each delete is limited by the B18 prefix or the B18R role id, so it touches only
            // rows these tests create.
            Exec("DELETE FROM t_sys_oper_grant WHERE oper_id LIKE 'B18%'");
            Exec("DELETE FROM t_sys_operator WHERE oper_id LIKE 'B18%'");
            Exec("DELETE FROM t_sys_role WHERE role_id = 'B18R'");
            Exec("DELETE FROM t_sys_operator_log WHERE oper_id LIKE 'B18%'");
        }

        [Fact]
        public void AnOperatorOfARoleIsListedUnderItAndItsRightsAreCopied()
        {
            Exec("INSERT INTO t_sys_role (role_id, role_name) VALUES ('B18R', N'B18角色')");
            // B18O1 belongs to role B18R and B18O2 has no role, so selecting the role node should
            // list B18O1 alone.
            Exec("INSERT INTO t_sys_operator (oper_id, oper_name, branch_no, oper_status, role_id) VALUES ('B18O1', N'B18甲', '0000', '1', 'B18R'), ('B18O2', N'B18乙', '0000', '1', NULL)");
            // B18M1 carries grant1 '0' so the copy must keep each flag as it is. B18O2's own B18M9
            // grant shows whether the target's existing rights are replaced.
            Exec("INSERT INTO t_sys_oper_grant (oper_id, menu_id, grant0, grant1) VALUES ('B18O1', 'B18M1', '1', '0'), ('B18O1', 'B18M2', '1', '1'), ('B18O2', 'B18M9', '1', '1')");

            // The callback fills ddlTreeSelect with the values 0, 1 and 2 before the page is used.
            var page = Open<ProCode_Adm_Operator>("Adm_Operator.aspx", p => Items(p, "ddlTreeSelect", "0", "1", "2"));
            TreeView tree = C<TreeView>(page, "TVOpertor");
            // Role nodes sit under the first root node. Single fails the test if B18R is missing
            // or appears twice.
            tree.Nodes[0].ChildNodes.Cast<TreeNode>().Single(n => n.Value == "B18R").Select();
            // TreeNode.Select does not raise SelectedNodeChanged on the server, so the handler is
            // called directly.
            SiteHarness.Call(page, "TVOpertor_SelectedNodeChanged", page, EventArgs.Empty);
            Assert.Equal(new[] { "B18O1|B18甲|B18角色" }, C<EVMETOR.WebControl.GridViewEx>(page, "gvOperorList").DtSource.Rows.Cast<DataRow>()
                .Select(r => r["oper_id"] + "|" + r["oper_name"] + "|" + r["role_name"]));

            // hidOperatorID names the source operator and hidCheckedOper lists the targets
            // separated by commas. The list also names 1001, which the last assertion checks ends
            // up with none of the B18 menu rights.
            C<TextBox>(page, "hidOperatorID").Text = "B18O1";
            C<TextBox>(page, "hidCheckedOper").Text = "B18O2,1001";
            // Copy type "1" is the rights copy here. The column copy in the next test is reached
            // through btnColomnSetCopy_Click instead.
            C<TextBox>(page, "hidCopyType").Text = "1";
            SiteHarness.Call(page, "btnCopySave_Click", page, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(page, "复制权限成功"));
            // B18O2 loses its own B18M9 grant and gains B18O1's two grants with identical flags,
            // including grant1 '0' on B18M1.
            Assert.Equal(new[] { "B18M1|1|0", "B18M2|1|1" }, Query("SELECT menu_id, grant0, grant1 FROM t_sys_oper_grant WHERE oper_id = 'B18O2' ORDER BY menu_id")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]));
            Assert.Empty(Query("SELECT * FROM t_sys_oper_grant WHERE oper_id = '1001' AND menu_id LIKE 'B18%'").Rows.Cast<DataRow>());
        }

        [Fact]
        public void ASearchInTheColumnCopyDialogStillCopiesColumnsNotRights()
        {
            // Neither operator has a role. Only B18O1 has B18M1, so a rights copy would show up as
            // an extra B18M1 grant on B18O2.
            Exec("INSERT INTO t_sys_operator (oper_id, oper_name, branch_no, oper_status) VALUES ('B18O1', N'B18甲', '0000', '1'), ('B18O2', N'B18乙', '0000', '1')");
            Exec("INSERT INTO t_sys_oper_grant (oper_id, menu_id, grant0, grant1) VALUES ('B18O1', 'B18M1', '1', '1'), ('B18O2', 'B18M9', '1', '1')");

            var page = Open<ProCode_Adm_Operator>("Adm_Operator.aspx", p => Items(p, "ddlTreeSelect", "0", "1", "2"));
            C<TextBox>(page, "hidOperatorID").Text = "B18O1";
            // select_OnClick runs between choosing the column copy and saving, so the test shows
            // the search does not switch the copy back to rights.
            SiteHarness.Call(page, "btnColomnSetCopy_Click", page, EventArgs.Empty);
            SiteHarness.Call(page, "select_OnClick", page, EventArgs.Empty);
            C<TextBox>(page, "hidCheckedOper").Text = "B18O2";
            SiteHarness.Call(page, "btnCopySave_Click", page, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(page, "复制列设置成功"));
            // B18O2 still has only its own B18M9 grant, which shows no rights were copied.
            Assert.Equal(new[] { "B18M9" }, Query("SELECT menu_id FROM t_sys_oper_grant WHERE oper_id = 'B18O2'").Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        }

        [Fact]
        public void TheOperatorLogIsQueriedByOperatorModuleAndDay()
        {
            // Two rows from today differ by module, and a third row with a matching module is 40
            // days old. Only one row comes back, so the query must apply both the module filter
            // and a day range that leaves out the old row.
            Exec("INSERT INTO t_sys_operator_log (oper_date, oper_id, branch_no, trans_no, description) VALUES " +
                "(@today, 'B18O1', '0000', N'基础代码', N'B18改名'), (@today, 'B18O1', '0000', N'操作员', N'B18其他'), (@old, 'B18O1', '0000', N'基础代码', N'B18旧的')",
                P("@today", DateTime.Now), P("@old", DateTime.Now.AddDays(-40)));
            var page = Open<ProCode_Adm_OperatorLog>("OperatorLog.aspx");
            // "B18O" is not a full operator id, so matching B18O1 relies on a partial match. The
            // module text "代码" likewise matches only part of "基础代码".
            C<Controls_UCBaseCode>(page, "txtOperId").objNo.Text = "B18O";
            C<TextBox>(page, "txtTranNo").Text = "代码";
            SiteHarness.Call(page, "btnQuery_Click", page, EventArgs.Empty);
            DataTable rows = C<EVMETOR.WebControl.GridViewEx>(page, "gvRpt").DtSource;
            Assert.Equal(new[] { "B18O1|基础代码|B18改名" }, rows.Rows.Cast<DataRow>().Select(r => r["oper_id"] + "|" + r["trans_no"] + "|" + r["description"]));

            // Printing hands the rows to ReportShow.aspx through the session.
            var session = new HttpSessionStateContainer("B18", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 10, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            // An in-process session container is attached to the current context so btnPrint_Click
            // has a session to store the rows in.
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, session);
            // Logging in before printing lets the report parameters name the operator, which the
            // litParams assertion checks against OperId.
            SiteHarness.LogIn(OperId);
            SiteHarness.Call(page, "btnPrint_Click", page, EventArgs.Empty);
            // The same container is attached again in the open callback, so ReportShow reads the
            // rows that btnPrint_Click stored.
            var show = Open<RdlcDoc_ReportShow>("RdlcDoc/ReportShow.aspx", p => SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, session));
            Table table = C<Table>(show, "tblReport");
            // Two table rows means one header row plus the single log row that the query found.
            Assert.Equal(2, table.Rows.Count);
            Assert.Contains(table.Rows[1].Cells.Cast<TableCell>(), c => c.Text == "B18改名");
            // The literal's text is HTML-encoded, so it is decoded before the operator text is
            // searched for.
            Assert.Contains("操作员：测试" + OperId, HttpUtility.HtmlDecode(C<Literal>(show, "litParams").Text));
            // Detaching the session keeps it from reaching the delete steps below or later tests.
            SessionStateUtility.RemoveHttpSessionStateFromContext(HttpContext.Current);

            // The flow_id of the one queried row identifies the log entry to delete.
            C<TextBox>(page, "hidFlowId").Text = rows.Rows[0]["flow_id"].ToString();
            SiteHarness.Call(page, "btnDelect_Click", page, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(page, "删除成功"));
            // The grid is empty right after the delete, so the handler also reloads the query
            // result.
            Assert.Empty(C<EVMETOR.WebControl.GridViewEx>(page, "gvRpt").DtSource.Rows.Cast<DataRow>());
        }
    }
}
