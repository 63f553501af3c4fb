/*
 * Drives the mixed-sale component page. Page opens it, queries I35E, picks branch I35A in the tree
 * and selects item I35E0, which the constructor seeds with components I35E1 and I35E2 at 0.5 each
 * in t_bd_item_element. Per-branch components are written to t_bd_item_element_branch, and
 * Elements renders one branch's components as sorted item=qty pairs for comparison. CleanUp
 * removes flows, branch and general components, items and both branches, starting with the rows
 * that name the others.
 */
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using EVMETOR.WebControlNew;
using JalviNo.CalteNo.PublicComponent;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Item
{
    /// <summary>
    /// The components of mixed-sale items (ProCode_Bas_ItemElementSet) through the page's own handlers: listed, set for a
    /// branch, copied to another branch and recalculated from the stock-in of a period.
    /// </summary>
    public class ItemElementTests : SettingsPage
    {
        public ItemElementTests()
        {
            CleanUp();
            // I35A (trade_type 0) is the branch being edited. I35Z (trade_type 2) is the copy
            // target, and it also holds a stock-in flow in the recalculation test.
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type) VALUES ('I35A', N'I35店A', '0'), ('I35Z', N'I35店Z', '2')");
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, sale_price) VALUES ('I35E0', N'I35混售', 20), ('I35E1', N'I35成分一', 10), ('I35E2', N'I35成分二', 30)");
            Exec("INSERT INTO t_bd_item_element (comb_item_no, item_no, item_qty) VALUES ('I35E0', 'I35E1', 0.5), ('I35E0', 'I35E2', 0.5)");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_im_flow WHERE item_no LIKE 'I35E%'");
            Exec("DELETE FROM t_bd_item_element_branch WHERE comb_item_no LIKE 'I35E%'");
            Exec("DELETE FROM t_bd_item_element WHERE comb_item_no LIKE 'I35E%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'I35E%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no IN ('I35A', 'I35Z')");
        }

        /// <summary>The page opened, the branch I35A picked in the tree and the mixed-sale item I35E0 in the list picked.</summary>
        private static ProCode_Bas_ItemElementSet Page()
        {
            var page = Open<ProCode_Bas_ItemElementSet>("ProCode_Bas_ItemElementSet.aspx", p =>
            {
                // The callback gives gvStandard the item_no and item_qty columns, which the edited
                // cells and the recalculated rows name.
                var grid = C<GridViewEx>(p, "gvStandard");
                grid.Columns.Add(new BoundFieldEx { DataField = "item_no", HeaderText = "货号" });
                grid.Columns.Add(new BoundFieldEx { DataField = "item_qty", HeaderText = "数量", GlobalFormat = GlobalFormatType.Number });
            }, "menuId=I35");
            C<TextBox>(page, "txtQuery").Text = "I35E";
            Click(page, "btnQuery_Click");
            // The query is expected to list only the mixed-sale item, not its components.
            Assert.Equal(new[] { "I35E0" }, C<GridViewEx>(page, "gvSheetQuery").DtSource.Rows.Cast<DataRow>().Select(r => r["item_no"].ToString()).ToArray());

            // Select only marks the node, so the change handler is called explicitly afterwards.
            C<TreeView>(page, "TVItemType").Nodes[0].ChildNodes.Cast<TreeNode>().Single(n => n.Value == "I35A").Select();
            Click(page, "TVItemType_SelectedNodeChanged");
            // hidSheet_No carries the picked list row into btnSelectRow_Click, which loads that
            // item's components into gvStandard.
            C<TextBox>(page, "hidSheet_No").Text = "I35E0";
            Click(page, "btnSelectRow_Click");
            return page;
        }

        private static string Elements(string branchNo)
        {
            // Quantities print with up to four decimals and no trailing zeros, so 0.3000 becomes
            // 0.3. A branch with no rows gives an empty string.
            return string.Join(",", Query("SELECT item_no, item_qty FROM t_bd_item_element_branch WHERE comb_item_no = 'I35E0' AND branch_no = @b ORDER BY item_no", P("@b", branchNo))
                .Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim() + "=" + System.Convert.ToDecimal(r[1]).ToString("0.####")));
        }

        [Fact]
        public void ABranchsComponentsAreSavedFromTheEditedGridAndCopiedToAnotherBranch()
        {
            var page = Page();
            Assert.Equal(2, C<GridViewEx>(page, "gvStandard").DtSource.Rows.Count);

            // hidDetailData holds the grid edits as JSON cells: row 0 becomes I35E1 at 0.3, and
            // row 1 becomes I35E2 at 0.7.
            C<System.Web.UI.HtmlControls.HtmlInputHidden>(page, "hidDetailData").Value = "[{\"rowIndex\":0,\"colName\":\"item_no\",\"value\":\"I35E1\"},{\"rowIndex\":0,\"colName\":\"item_qty\",\"value\":\"0.3\"},"
                + "{\"rowIndex\":1,\"colName\":\"item_no\",\"value\":\"I35E2\"},{\"rowIndex\":1,\"colName\":\"item_qty\",\"value\":\"0.7\"}]";
            // SaveSheet is called through SiteHarness.Call with an empty string and returns a
            // bool, which must be true.
            Assert.True((bool)SiteHarness.Call(page, "SaveSheet", string.Empty));
            Assert.Equal("I35E1=0.3,I35E2=0.7", Elements("I35A"));
            // The general components stay at 0.5 each: the save changes only branch I35A.
            Assert.Equal(2, Query("SELECT item_no FROM t_bd_item_element WHERE comb_item_no = 'I35E0' AND item_qty = 0.5").Rows.Count);

            // I35Q is not seeded, so the first copy is refused. I35Z then receives the same pairs
            // as I35A.
            C<TextBox>(page, "txtBranchNo").Text = "I35Q";
            Click(page, "btnSetCompose_Click");
            Assert.True(SiteHarness.ScriptContains(page, "输入的复制机构不存在"));
            C<TextBox>(page, "txtBranchNo").Text = "I35Z";
            Click(page, "btnSetCompose_Click");
            Assert.True(SiteHarness.ScriptContains(page, "复制成功"));
            Assert.Equal("I35E1=0.3,I35E2=0.7", Elements("I35Z"));
        }

        [Fact]
        public void RecalculationSharesTheComponentsByTheirStockInAndRefusesWhenOneHadNone()
        {
            // At I35A only I35E1 has stock-in, 30; the I35E2 flow belongs to I35Z. One component
            // has none at the selected branch, so recalculation is expected to fail and write
            // nothing.
            Exec("INSERT INTO t_im_flow (branch_no, item_no, db_no, qnty, oper_date) VALUES ('I35A', 'I35E1', '+', 30, GETDATE()), ('I35Z', 'I35E2', '+', 10, GETDATE())");
            var page = Page();
            Click(page, "btnReSet_Click");
            Assert.True(SiteHarness.ScriptContains(page, "混售商品成分重算失败"));
            Assert.Equal(string.Empty, Elements("I35A"));

            // After 10 of I35E2 are added at I35A, the branch has 30 + 10 = 40 in, so the shares
            // are 30/40 = 0.75 and 10/40 = 0.25.
            Exec("INSERT INTO t_im_flow (branch_no, item_no, db_no, qnty, oper_date) VALUES ('I35A', 'I35E2', '+', 10, GETDATE())");
            Click(page, "btnReSet_Click");
            Assert.True(SiteHarness.ScriptContains(page, "混售商品成分重算成功"));
            Assert.Equal("I35E1=0.75,I35E2=0.25", Elements("I35A"));
            // The grid is reloaded with the new quantities, and its first row is I35E1 at 0.75.
            Assert.Equal(0.75m, System.Convert.ToDecimal(C<GridViewEx>(page, "gvStandard").DtSource.Rows[0]["item_qty"]));
        }
    }
}
