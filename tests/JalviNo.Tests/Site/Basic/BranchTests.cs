/*
 * Exercises the branch pages against the database: adding and deleting areas, listing warehouses
 * by area and by tree node, deleting a ticked warehouse row, the GZ customer detail and the branch
 * letter-code grid. Test rows use branch numbers starting 'B18' and area codes starting 'B8'.
 * CleanUp deletes them when each test's instance is built and again when it is disposed, so a
 * failed test leaves nothing behind for the next one.
 */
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

        /// <summary>
        /// Removes this test's rows before the base disposal runs.
        /// </summary>
        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'B18%'");
            Exec("DELETE FROM t_bd_branch_area WHERE branch_clsno LIKE 'B8%'");
            Exec("DELETE FROM t_rm_gzcustomer_temp WHERE temp_cust_no LIKE 'B18%'");
        }

        /// <summary>
        /// An empty hidClsNo makes this an add rather than an edit, lbParentNo carries the parent
        /// code, and the stored code is the parent followed by the typed code.
        /// </summary>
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
            // Under the root label the area is stored as 'B8' with an empty parent. Under 'B8' the
            // code '18' becomes 'B818'.
            Assert.True(SiteHarness.ScriptContains(SaveArea("所有区域", "B8", "B18总区"), "区域信息增加成功"));
            Assert.True(SiteHarness.ScriptContains(SaveArea("B8", "18", "B18分区"), "区域信息增加成功"));
            // A second '18' under 'B8' is refused as a duplicate, so only two rows exist.
            Assert.True(SiteHarness.ScriptContains(SaveArea("B8", "18", "B18另区"), "已存在此区域编码"));
            Assert.Equal(new[] { "B8||B18总区", "B818|B8|B18分区" }, Query("SELECT branch_clsno, branch_cls_parent, branch_clsname FROM t_bd_branch_area WHERE branch_clsno LIKE 'B8%' ORDER BY branch_clsno")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]));

            // A branch placed in B818 blocks deleting that area, and B818 in turn blocks deleting
            // B8.
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name, branch_clsno, branch_header) VALUES ('B18A', N'B18门店', 'B818', '0000')");
            var list = Open<ProCode_Bas_BranchWarehouse>("BranchWarehouse.aspx");
            C<DropDownList>(list, "ddlArea").SelectedValue = "B818";
            // The query filters by the picked area, and each listed row carries the area name.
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
            // Both refused deletes left the two areas in place.
            Assert.Equal(2, Query("SELECT * FROM t_bd_branch_area WHERE branch_clsno LIKE 'B8%'").Rows.Count);
        }

        [Fact]
        public void TheBranchWarehousePageListsTheWarehousesOfTheBranchPickedInItsTree()
        {
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name, branch_header) VALUES ('B18A', N'B18门店', '0000'), ('B18A01', N'B18仓一', 'B18A'), ('B18A02', N'B18仓二', 'B18A')");
            // The callback adds the columns the rows are read from and wires the row-bound and
            // node-changed events to the page's handlers.
            var page = Open<ProCode_Bas_BranchWarehouse>("BranchWarehouse.aspx", p =>
            {
                var g = C<EVMETOR.WebControl.GridViewEx>(p, "gvItemFabric");
                g.Columns.Add(new EVMETOR.WebControl.HyperLinkFieldEx { DataTextField = "branch_no" });
                g.Columns.Add(new EVMETOR.WebControl.BoundFieldEx { DataField = "branch_name" });
                g.RowDataBound += (s, e) => SiteHarness.Call(p, "gvItemFabric_RowDataBound", s, e);
                C<TreeView>(p, "TVItemType").SelectedNodeChanged += (s, e) => SiteHarness.Call(p, "TVItemType_SelectedNodeChanged", s, e);
            });
            // '/B18A' is the value path of the branch node. Once it is selected, the grid lists
            // the branch followed by its two warehouses.
            C<TreeView>(page, "TVItemType").FindNode("/B18A").Selected = true;
            // The text of the first cell's hyperlink gives branch_no, and the second cell gives
            // the name.
            Assert.Equal(new[] { "B18A|B18门店", "B18A01|B18仓一", "B18A02|B18仓二" }, C<EVMETOR.WebControl.GridViewEx>(page, "gvItemFabric").Rows.Cast<GridViewRow>()
                .Select(r => ((HyperLink)r.Cells[0].Controls[0]).Text + "|" + r.Cells[1].Text));
        }

        [Fact]
        public void TheWarehouseTickedInTheTwelfthRowIsDeletedAndNotTheOneClickedBefore()
        {
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name, branch_header) VALUES ('B18A', N'B18门店', '0000')");
            // Twelve warehouses, B18A01 to B18A12, follow the branch itself, so row index 11 holds
            // B18A11. PageSize 20 keeps all thirteen rows on one page.
            for (int i = 1; i <= 12; i++)
            {
                Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name, branch_header) VALUES (@no, N'B18仓', 'B18A')", P("@no", "B18A" + i.ToString("00")));
            }
            var page = Open<ProCode_Bas_BranchWarehouse>("BranchWarehouse.aspx", p =>
            {
                var g = C<EVMETOR.WebControl.GridViewEx>(p, "gvItemFabric");
                g.PageSize = 20;
                g.Columns.Add(new EVMETOR.WebControl.HyperLinkFieldEx { DataTextField = "branch_no" });
                C<TreeView>(p, "TVItemType").SelectedNodeChanged += (s, e) => SiteHarness.Call(p, "TVItemType_SelectedNodeChanged", s, e);
            });
            C<TreeView>(page, "TVItemType").FindNode("/B18A").Selected = true;
            Assert.Equal("B18A11", ((HyperLink)C<EVMETOR.WebControl.GridViewEx>(page, "gvItemFabric").Rows[11].Cells[0].Controls[0]).Text);

            // hidClsNo still names B18A01, as if that row had been clicked earlier, while
            // hidChkRow lists the ticked row indexes after commas, here ',11'. The delete must go
            // by the tick, so B18A11 goes and B18A01 stays.
            C<TextBox>(page, "hidClsNo").Text = "B18A01";
            C<TextBox>(page, "hidChkRow").Text = ",11";
            SiteHarness.Call(page, "btnDelete_Click", page, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(page, "删除成功"));
            Assert.Empty(Query("SELECT * FROM t_bd_branch_info WHERE branch_no = 'B18A11'").Rows.Cast<DataRow>());
            Assert.Single(Query("SELECT * FROM t_bd_branch_info WHERE branch_no = 'B18A01'").Rows.Cast<DataRow>());
        }

        [Fact]
        public void AGZCustomerIsShownWithItsBranchAndSaved()
        {
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES ('B18A', N'B18门店')");
            Exec("INSERT INTO t_rm_gzcustomer_temp (temp_cust_no, cust_name, branch_no, cust_man) VALUES ('B18G1', N'B18客户', 'B18A', N'张三')");
            // The query string carries menuId and the temp_cust_no of the record to load.
            var page = Open<ProCode_Rtm_GZCustomerDetail>("ProCode_Rtm_GZCustomerDetail.aspx", null, "menuId=T5&temp_cust_no=B18G1");
            Assert.Equal("B18客户", C<TextBox>(page, "txtCust_Name").Text);
            // The branch picker shows the branch name looked up from the record's branch_no.
            Assert.Equal("B18门店", C<Controls_UCBranchNo>(page, "txtBranchNo").objName.Text);
            C<TextBox>(page, "txtCust_Name").Text = "B18新客户";
            C<TextBox>(page, "txtCust_Tel").Text = "123";
            SiteHarness.Call(page, "btnInsert_Click", page, EventArgs.Empty);
            Assert.True(SiteHarness.ScriptContains(page, "保存成功"));
            // cust_man was not edited, so it keeps its stored value.
            Assert.Equal("B18新客户|123|张三", Query("SELECT cust_name, cust_tel, cust_man FROM t_rm_gzcustomer_temp WHERE temp_cust_no = 'B18G1'")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]).Single());
        }

        [Fact]
        public void ABranchLetterCodeEditedInTheGridIsCutAndSaved()
        {
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES ('B18A', N'B18门店')");
            var page = Open<ProCode_Adm_BranchZfb>("BranchZno.aspx");
            var grid = C<EVMETOR.WebControl.GridViewEx>(page, "gvTendItemList");
            grid.CellEdit += (sender, e) => SiteHarness.Call(page, "gvTendItemList_CellEdit", sender, e);
            // The row of B18A is found by its position in DtSource, since other branches may also
            // be listed. The postback argument that follows has the form 'Cell$row$column$value'
            // and writes 70 Z characters into branch_zno through the CellEdit handler wired above.
            int row = grid.DtSource.Rows.Cast<DataRow>().ToList().FindIndex(r => r["branch_no"].ToString() == "B18A");
            ((System.Web.UI.IPostBackEventHandler)grid).RaisePostBackEvent("Cell$" + row + "$branch_zno$" + new string('Z', 70));
            Click(page);
            Assert.True(SiteHarness.ScriptContains(page, "保存成功"));
            // The saved code is cut to its first 60 characters.
            Assert.Equal(new string('Z', 60), Query("SELECT branch_zno FROM t_bd_branch_info WHERE branch_no = 'B18A'").Rows[0][0]);
        }
    }
}
