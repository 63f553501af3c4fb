using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Basic
{
    /// <summary>
    /// These tests cover the code pages. Every row they touch uses an S9 type or a B18-prefixed
    /// key, so CleanUp removes only their own data.
    /// </summary>
    public class BasicCodeTests : SettingsPage
    {
        public BasicCodeTests()
        {
            // Clearing first stops leftovers from an aborted run from clashing with the S9 type
            // insert below.
            CleanUp();
            Exec("INSERT INTO t_bd_base_code_type (type_no, type_name) VALUES ('S9', N'B18属性九')");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'B18%'");
            // Items go first, then codes, then their type, so nothing is removed while rows still
            // point at it.
            Exec("DELETE FROM t_bd_base_code WHERE type_no = 'S9'");
            Exec("DELETE FROM t_bd_base_code_type WHERE type_no = 'S9'");
            Exec("DELETE FROM t_rm_payflow WHERE flow_no = 'B18F1'");
            Exec("DELETE FROM t_bd_payment_info WHERE pay_way = 'B18'");
        }

        [Fact]
        public void ACodeIsAddedListedEditedAndKeptWhileAnItemUsesIt()
        {
            var page = Open<ProCode_Bas_BasicCode>("BasicCode.aspx");
            TreeView tree = C<TreeView>(page, "TVItemType");
            // Single throws unless S9 sits directly under the root node, so the constructor's
            // insert must exist before the page opens.
            tree.Nodes[0].ChildNodes.Cast<TreeNode>().Single(n => n.Value == "S9").Select();
            // Selecting a node here raises no event, so the handler is called directly to load
            // S9's codes.
            SiteHarness.Call(page, "TVItemType_SelectedNodeChanged", page, EventArgs.Empty);

            // An empty hidClsNo means add; holding a code id, it names the code to edit or delete.
            C<TextBox>(page, "hidClsNo").Text = "";
            C<TextBox>(page, "txtCodeID").Text = "B181";
            C<TextBox>(page, "txtCodeName").Text = "B18名";
            C<TextBox>(page, "txtMemo").Text = "备注";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "增加成功"));
            DataTable listed = C<EVMETOR.WebControl.GridViewEx>(page, "gvItemFabric").DtSource;
            Assert.Equal(new[] { "B181|B18名|备注" }, listed.Rows.Cast<DataRow>().Select(r => r["code_id"] + "|" + r["code_name"] + "|" + r["memo"]));

            C<TextBox>(page, "hidClsNo").Text = "B181";
            SiteHarness.Call(page, "btnModify_Click", page, EventArgs.Empty);
            Assert.Equal("B18名", C<HiddenField>(page, "hidCodeName").Value);
            C<TextBox>(page, "txtCodeName").Text = "B18新";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "修改成功"));
            Assert.Equal("B18新", Query("SELECT code_name FROM t_bd_base_code WHERE type_no = 'S9' AND code_id = 'B181'").Rows[0][0]);
            // The log line starts with the module name and the new name, and carries the old name
            // as its original value.
            Assert.Contains(Log(), l => l.StartsWith("基础代码|B18新|") && l.Contains("名称原值：B18名"));

            // pro_code9 holds the code's current name (B18新), not its id; this item must make the
            // delete fail.
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, pro_code9) VALUES ('B18I1', N'B18商品', N'B18新')");
            C<TextBox>(page, "hidClsNo").Text = "B181";
            SiteHarness.Call(page, "btnDelete_Click", page, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(page, "删除失败"));
            Assert.Equal(1, Query("SELECT * FROM t_bd_base_code WHERE type_no = 'S9'").Rows.Count);

            Exec("DELETE FROM t_bd_item_info WHERE item_no = 'B18I1'");
            C<TextBox>(page, "hidClsNo").Text = "B181";
            SiteHarness.Call(page, "btnDelete_Click", page, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(page, "删除成功"));
            Assert.Empty(Query("SELECT * FROM t_bd_base_code WHERE type_no = 'S9'").Rows.Cast<DataRow>());
        }

        [Fact]
        public void APaymentCodeIsAddedListedAndKeptWhilePaymentsUseIt()
        {
            var page = Open<ProCode_Bas_AccountingCode>("AccountingCode.aspx");
            // The page opens with node "0" selected, so the add needs no tree pick.
            Assert.Equal("0", C<TreeView>(page, "TVItemType").SelectedValue);
            C<TextBox>(page, "hidClsNo").Text = "";
            C<TextBox>(page, "txtPayWay").Text = "B18";
            C<TextBox>(page, "txtPayName").Text = "B18付款";
            C<TextBox>(page, "txt_rate").Text = "0.5";
            C<CheckBox>(page, "cbxJf_flag").Checked = true;
            C<CheckBox>(page, "cbxAcc_Flag").Checked = true;
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "增加成功"));
            // Other payment codes are listed too, so only B18 is checked; the ticked flags show as
            // 是 and 启用.
            Assert.Equal(new[] { "B18|B18付款|是|启用" }, C<EVMETOR.WebControl.GridViewEx>(page, "gvItemFabric").DtSource.Rows.Cast<DataRow>()
                .Where(r => r["pay_way"].ToString() == "B18").Select(r => r["pay_way"] + "|" + r["pay_name"] + "|" + r["jf_flag_name"] + "|" + r["acc_flag"]));

            // A single payflow row using B18 is enough to block the delete.
            Exec("INSERT INTO t_rm_payflow (flow_no, pay_way, sale_amount) VALUES ('B18F1', 'B18', 10)");
            C<TextBox>(page, "hidClsNo").Text = "B18";
            SiteHarness.Call(page, "btnDelete_Click", page, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(page, "删除失败"));
            Exec("DELETE FROM t_rm_payflow WHERE flow_no = 'B18F1'");
            C<TextBox>(page, "hidClsNo").Text = "B18";
            SiteHarness.Call(page, "btnDelete_Click", page, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(page, "删除成功"));
            Assert.Empty(Query("SELECT * FROM t_bd_payment_info WHERE pay_way = 'B18'").Rows.Cast<DataRow>());
        }
    }
}
