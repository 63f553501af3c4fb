/*
 * Drives the count-card type and plan pages through their handlers against the database. Every row
 * either test creates starts with V21, so CleanUp can remove it by that prefix before and after
 * each test. The type test adds a JC base code and checks that a second save with the same id is
 * refused. It then lists the code, and checks that deletion is blocked while a plan row names the
 * type in jici_type but succeeds once that row is gone. The plan test seeds a type, two plans and
 * one stored record. It checks the tree and grid, and that only the plan without a stored record
 * can be deleted.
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
    /// Count-card types (base codes of category JC) and plans kept through the JCType and JCPlan pages' own handlers.
    /// </summary>
    public class CountCardTests : SettingsPage
    {
        public CountCardTests()
        {
            // Clears leftovers from a run that stopped before Dispose, so the inserts below do not
            // meet existing keys.
            CleanUp();
        }

        public override void Dispose()
        {
            CleanUp();
            // The test's own rows go first; the base then restores t_sys_system, clears the
            // operator's log and logs out.
            base.Dispose();
        }

        private static void CleanUp()
        {
            // Stored records name a plan by server_no, and plans name a type by jici_type, so each
            // table is cleared before the one it refers to.
            Exec("DELETE FROM t_rm_vip_stored WHERE server_no LIKE 'V21%'");
            Exec("DELETE FROM t_rm_vip_storedinfo WHERE server_no LIKE 'V21%'");
            Exec("DELETE FROM t_bd_base_code WHERE type_no = 'JC' AND code_id LIKE 'V21%'");
        }

        [Fact]
        public void ACountCardTypeIsAddedListedAndNotDeletedWhileAPlanUsesIt()
        {
            var page = Open<ProCode_Vip_JCType>("JCType.aspx");
            // Page_Load leaves the type tree on category JC, the category whose base codes this
            // page keeps.
            Assert.Equal("JC", C<TreeView>(page, "TVItemType").SelectedValue);
            // An empty hidClsNo is the state in which the save below reports an add.
            C<TextBox>(page, "hidClsNo").Text = "";
            C<TextBox>(page, "txtCodeID").Text = "V21A";
            C<TextBox>(page, "txtCodeName").Text = "V21洗车";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "增加成功"));
            // The code id stays V21A, so only the name differs, and the save is refused because
            // the id already exists.
            C<TextBox>(page, "txtCodeName").Text = "V21另名";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "已存在此编码"));
            SiteHarness.Call(page, "btnRefresh_Click", page, EventArgs.Empty);
            // The listed row still carries the first name, so the refused save changed nothing.
            Assert.Contains("V21A|V21洗车", C<EVMETOR.WebControl.GridViewEx>(page, "gvItemFabric").DtSource.Rows.Cast<DataRow>().Select(r => r["code_id"] + "|" + r["code_name"]));

            // A plan whose jici_type is V21A is enough to block deleting that type.
            Exec("INSERT INTO t_rm_vip_storedinfo (server_no, server_name, jici_type) VALUES ('V21P', N'V21方案', 'V21A')");
            // hidClsNo carries the code id of the row the delete handler acts on.
            C<TextBox>(page, "hidClsNo").Text = "V21A";
            SiteHarness.Call(page, "btnDelete_Click", page, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(page, "此计次类型已定义了计次方案不能删除"));
            Assert.Equal(1, Query("SELECT * FROM t_bd_base_code WHERE type_no = 'JC' AND code_id = 'V21A'").Rows.Count);

            Exec("DELETE FROM t_rm_vip_storedinfo WHERE server_no = 'V21P'");
            C<TextBox>(page, "hidClsNo").Text = "V21A";
            SiteHarness.Call(page, "btnDelete_Click", page, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(page, "删除成功"));
            Assert.Empty(Query("SELECT * FROM t_bd_base_code WHERE type_no = 'JC' AND code_id = 'V21A'").Rows.Cast<DataRow>());
        }
    
        [Fact]
        public void ACountCardPlanIsListedUnderItsTypeAndNotDeletedOnceRecharged()
        {
            // One type with two plans at branch 0000, and a stored record against V21P2 only.
            Exec("INSERT INTO t_bd_base_code (type_no, code_id, code_name) VALUES ('JC', 'V21J', N'V21美容')");
            Exec("INSERT INTO t_rm_vip_storedinfo (server_no, server_name, jici_type, branch_no) VALUES ('V21P1', N'V21十次', 'V21J', '0000'), ('V21P2', N'V21五次', 'V21J', '0000')");
            Exec("INSERT INTO t_rm_vip_stored (sheet_no, card_id, server_no, branch_no) VALUES ('V21S1', 'V21C', 'V21P2', '0000')");

            var page = Open<ProCode_Vip_JCPlan>("JCPlan.aspx");
            // Types appear under the tree's first root node as "[code]name".
            Assert.Contains("[V21J]V21美容", C<TreeView>(page, "TVItemType").Nodes[0].ChildNodes.Cast<TreeNode>().Select(n => n.Text));
            var plans = C<EVMETOR.WebControl.GridViewEx>(page, "gvItemFabric").DtSource.Rows.Cast<DataRow>().Select(r => r["server_no"].ToString());
            Assert.Contains("V21P1", plans);
            Assert.Contains("V21P2", plans);

            // For plans, hidClsNo joins plan number and branch with a bar, e.g. "V21P2|0000".
            C<TextBox>(page, "hidClsNo").Text = "V21P2|0000";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "该方案存在计次充值信息无法删除"));
            C<TextBox>(page, "hidClsNo").Text = "V21P1|0000";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "删除成功"));
            // Only V21P2 is left, so the first delete removed nothing and the second removed
            // V21P1.
            Assert.Equal(new[] { "V21P2" }, Query("SELECT server_no FROM t_rm_vip_storedinfo WHERE server_no LIKE 'V21%'").Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        }
}
}
