using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Basic
{
    public class BranchTests : SettingsPage
    {
        public BranchTests()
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
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'B18%'");
            Exec("DELETE FROM t_bd_branch_area WHERE branch_clsno LIKE 'B8%'");
        }

        private static ProCode_Bas_BranchArea SaveArea(string parent, string code, string name)
        {
            var page = Open<ProCode_Bas_BranchArea>("BranchArea.aspx");
            C<TextBox>(page, "hidClsNo").Text = "";
            C<Label>(page, "lbParentNo").Text = parent;
            C<TextBox>(page, "txtCodeID").Text = code;
            C<TextBox>(page, "txtCodeName").Text = name;
            Click(page);
            return page;
        }

        [Fact]
        public void AnAreaIsAddedUnderAnAreaAndItsBranchesAreListedAndKeepIt()
        {
            Assert.True(SiteHarness.ScriptContains(SaveArea("所有区域", "B8", "B18总区"), "区域信息增加成功"));
            Assert.True(SiteHarness.ScriptContains(SaveArea("B8", "18", "B18分区"), "区域信息增加成功"));
            Assert.True(SiteHarness.ScriptContains(SaveArea("B8", "18", "B18另区"), "已存在此区域编码"));
            Assert.Equal(new[] { "B8||B18总区", "B818|B8|B18分区" }, Query("SELECT branch_clsno, branch_cls_parent, branch_clsname FROM t_bd_branch_area WHERE branch_clsno LIKE 'B8%' ORDER BY branch_clsno")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]));

            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name, branch_clsno, branch_header) VALUES ('B18A', N'B18门店', 'B818', '0000')");
            var list = Open<ProCode_Bas_BranchWarehouse>("BranchWarehouse.aspx");
            C<DropDownList>(list, "ddlArea").SelectedValue = "B818";
            SiteHarness.Call(list, "btnQuery_Click", list, EventArgs.Empty);
            Assert.Equal(new[] { "B18A|B18门店|B18分区" }, C<EVMETOR.WebControl.GridViewEx>(list, "gvItemFabric").DtSource.Rows.Cast<DataRow>()
                .Select(r => r["branch_no"] + "|" + r["branch_name"] + "|" + r["branch_clsname"]));

            var area = Open<ProCode_Bas_BranchArea>("BranchArea.aspx");
            C<TextBox>(area, "hidClsNo").Text = "B818";
            SiteHarness.Call(area, "btnDelete_Click", area, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(area, "该区域下存在仓库信息"));
            C<TextBox>(area, "hidClsNo").Text = "B8";
            SiteHarness.Call(area, "btnDelete_Click", area, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(area, "该区域下存在子区域信息"));
            Assert.Equal(2, Query("SELECT * FROM t_bd_branch_area WHERE branch_clsno LIKE 'B8%'").Rows.Count);
        }
    }
}
