using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// Count-card types (base codes of category JC) kept through JCType's own handlers.
    /// </summary>
    public class CountCardTests : SettingsPage
    {
        public CountCardTests()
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
            Exec("DELETE FROM t_rm_vip_storedinfo WHERE server_no LIKE 'V21%'");
            Exec("DELETE FROM t_bd_base_code WHERE type_no = 'JC' AND code_id LIKE 'V21%'");
        }

        [Fact]
        public void ACountCardTypeIsAddedListedAndNotDeletedWhileAPlanUsesIt()
        {
            var page = Open<ProCode_Vip_JCType>("JCType.aspx");
            Assert.Equal("JC", C<TreeView>(page, "TVItemType").SelectedValue);
            C<TextBox>(page, "hidClsNo").Text = "";
            C<TextBox>(page, "txtCodeID").Text = "V21A";
            C<TextBox>(page, "txtCodeName").Text = "V21洗车";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "增加成功"));
            C<TextBox>(page, "txtCodeName").Text = "V21另名";
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "已存在此编码"));
            SiteHarness.Call(page, "btnRefresh_Click", page, EventArgs.Empty);
            Assert.Contains("V21A|V21洗车", C<EVMETOR.WebControl.GridViewEx>(page, "gvItemFabric").DtSource.Rows.Cast<DataRow>().Select(r => r["code_id"] + "|" + r["code_name"]));

            Exec("INSERT INTO t_rm_vip_storedinfo (server_no, server_name, jici_type) VALUES ('V21P', N'V21方案', 'V21A')");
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
    }
}
