/*
 * Drives the branch phase-out page, which sets sale_flag in t_pc_branch_price to "2" for the
 * chosen branch rows, and checks which rows it refuses. The constructor seeds two items priced at
 * branch I19B, of which only I19O1 has stock (5); Flag reads a row's sale_flag back. Listed binds
 * the grid for state "0" with keyword I19O over one or more branches, then writes the chosen row
 * indexes into hidChkRow before a handler is clicked. CleanUp runs before and after each test and
 * also clears the bundle rows that the second test adds.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using EVMETOR.WebControl;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Item
{
    /// <summary>
    /// Phase-out and recovery of branch items (Bas_ItemOut) through the page's own handlers.
    /// </summary>
    public class ItemOutTests : SettingsPage
    {
        public ItemOutTests()
        {
            CleanUp();
            Exec("INSERT INTO t_bd_item_info (item_no, item_name) VALUES ('I19O1', N'I19有库存'), ('I19O2', N'I19无库存')");
            Exec("INSERT INTO t_pc_branch_price (branch_no, item_no, sale_flag) VALUES ('I19B', 'I19O1', '0'), ('I19B', 'I19O2', '0')");
            Exec("INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty) VALUES ('I19B', 'I19O1', 5)");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_im_branch_stock WHERE branch_no = 'I19B'");
            // Branch I19E is cleared as well, because the bundle test prices its items there.
            Exec("DELETE FROM t_pc_branch_price WHERE branch_no IN ('I19B', 'I19E')");
            Exec("DELETE FROM t_bd_item_combsplit WHERE comb_item_no LIKE 'I19%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'I19%'");
        }

        private static string Flag(string itemNo, string branchNo = "I19B")
        {
            return Query("SELECT sale_flag FROM t_pc_branch_price WHERE branch_no = @b AND item_no = @i", P("@b", branchNo), P("@i", itemNo)).Rows[0][0].ToString().Trim();
        }

        /// <summary>The list as the page binds it (branches I19B unless given, keyword I19O), the selected rows in hidChkRow.</summary>
        private static ProCode_Bas_ItemOut Listed(string checkedRows, string branches = "I19B")
        {
            SiteHarness.Request("Bas_ItemOut.aspx", "menuId=I19");
            SiteHarness.LogIn(OperId);
            var page = NewPage<ProCode_Bas_ItemOut>();
            GridViewEx grid = C<GridViewEx>(page, "gvOrderList");
            foreach (string col in new[] { "branch_no", "item_no", "item_name", "stock_qty" })
            {
                grid.Columns.Add(new BoundFieldEx { DataField = col, ColName = col, HeaderText = col });
            }
            Items(page, "rdoItemState", "0", "1");
            C<RadioButtonList>(page, "rdoItemState").SelectedValue = "0";
            C<TextBox>(page, "txtItemNo").Text = "I19O";
            // Branches are separated by '|', as in "I19B|I19E".
            C<TextBox>(page, "txtBranchList").Text = branches;
            grid.DataTableBing();
            // Here hidChkRow holds only row indexes, each after a comma: ",0,1" picks rows 0 and
            // 1.
            C<TextBox>(page, "hidChkRow").Text = checkedRows;
            return page;
        }

        [Fact]
        public void AnItemWithStockIsNotPhasedOutAndOneWithoutIs()
        {
            var page = Listed(",0,1");
            // I19O2 has no stock row, yet it is listed with quantity 0.
            Assert.Equal(new[] { "I19O1|5", "I19O2|0" }, C<GridViewEx>(page, "gvOrderList").DtSource.Rows.Cast<DataRow>()
                .Select(r => r["item_no"] + "|" + Convert.ToInt32(r["stock_qty"])).ToArray());
            Click(page, "btnOut_Click");
            Assert.True(SiteHarness.ScriptContains(page, "库存不为0，所以未被淘汰"));
            // I19O1, with stock 5, keeps flag "0" while I19O2 becomes "2"; the mixed selection
            // gets the partial-success message.
            Assert.Equal("0", Flag("I19O1"));
            Assert.Equal("2", Flag("I19O2"));

            // With only the stocked item chosen, the page answers with a different message and
            // still leaves its flag at "0".
            page = Listed(",0");
            Click(page, "btnOut_Click");
            Assert.True(SiteHarness.ScriptContains(page, "库存量不为0"));
            Assert.Equal("0", Flag("I19O1"));
        }

        [Fact]
        public void PhasingOutABundleInTwoBranchesPhasesOutItsPartInEachOfThem()
        {
            // combine_sta "4" plus one t_bd_item_combsplit row makes I19OK a bundle of one I19OP.
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, combine_sta) VALUES ('I19OK', N'I19组合', '4'), ('I19OP', N'I19成分', '0')");
            Exec("INSERT INTO t_bd_item_combsplit (comb_item_no, item_no, item_qty) VALUES ('I19OK', 'I19OP', 1)");
            Exec("INSERT INTO t_pc_branch_price (branch_no, item_no, sale_flag) VALUES ('I19B', 'I19OK', '0'), ('I19E', 'I19OK', '0'), ('I19B', 'I19OP', '0'), ('I19E', 'I19OP', '0')");
            var page = Listed(string.Empty, "I19B|I19E");
            var rows = C<GridViewEx>(page, "gvOrderList").DtSource.Rows.Cast<DataRow>().ToList();
            // Row positions depend on how the page orders branches, so the indexes of both I19OK
            // rows are looked up in DtSource; if they were rows 0 and 2, the text would be ",0,2".
            C<TextBox>(page, "hidChkRow").Text = string.Concat(rows.Where(r => r["item_no"].ToString().Trim() == "I19OK").Select(r => "," + rows.IndexOf(r)));
            Click(page, "btnOut_Click");
            Assert.True(SiteHarness.ScriptContains(page, "商品淘汰成功"));
            // The part was never chosen itself, yet it is phased out in both branches where the
            // bundle was.
            Assert.Equal("2", Flag("I19OK", "I19E"));
            Assert.Equal("2", Flag("I19OP", "I19B"));
            Assert.Equal("2", Flag("I19OP", "I19E"));
        }
    }
}
