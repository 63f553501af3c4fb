using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Basic
{
    public class BasicCodeTests : SettingsPage
    {
        public BasicCodeTests()
        {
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
            Exec("DELETE FROM t_bd_base_code WHERE type_no = 'S9'");
            Exec("DELETE FROM t_bd_base_code_type WHERE type_no = 'S9'");
        }

        [Fact]
        public void ACodeIsAddedListedEditedAndKeptWhileAnItemUsesIt()
        {
            var page = Open<ProCode_Bas_BasicCode>("BasicCode.aspx");
            TreeView tree = C<TreeView>(page, "TVItemType");
            tree.Nodes[0].ChildNodes.Cast<TreeNode>().Single(n => n.Value == "S9").Select();
            SiteHarness.Call(page, "TVItemType_SelectedNodeChanged", page, EventArgs.Empty);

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
            Assert.Contains(Log(), l => l.StartsWith("基础代码|B18新|") && l.Contains("名称原值：B18名"));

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
    }
}
