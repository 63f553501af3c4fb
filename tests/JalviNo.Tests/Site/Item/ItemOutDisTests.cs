/*
 * Drives the item discard page, which moves items of class I19C from t_bd_item_info into
 * t_bd_item_info_dis and back, and checks both tables and the page's script output. Each test
 * builds a fresh page with Listed. Listed binds the grid for one state and fills hidChkRow with
 * the picked rows, and the test then invokes a click handler. The constructor and Dispose both
 * delete every I19D row, so each test starts from the same two normal items, I19D1 and I19D2,
 * whatever an earlier run left behind.
 */
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using EVMETOR.WebControl;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Item
{
    /// <summary>
    /// Discarding items and recovering them (Bas_ItemOutDis) through the page's own handlers.
    /// </summary>
    public class ItemOutDisTests : SettingsPage
    {
        public ItemOutDisTests()
        {
            CleanUp();
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, item_clsno) VALUES ('I19D1', N'I19废弃一', 'I19C'), ('I19D2', N'I19废弃二', 'I19C')");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_bd_item_info_dis WHERE item_no LIKE 'I19D%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'I19D%'");
        }

        private static string Items(string table)
        {
            // Joins the trimmed I19D item numbers of the given table in item order, for example
            // "I19D1,I19D2"; a table with no such rows gives an empty string.
            return string.Join(",", Query("SELECT item_no FROM " + table + " WHERE item_no LIKE 'I19D%' ORDER BY item_no").Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim()));
        }

        /// <summary>The items of class I19C in state "1" (normal) or "0" (discarded), the selected rows in hidChkRow.</summary>
        private static ProCode_Bas_ItemOutDis Listed(string state, string checkedRows)
        {
            SiteHarness.Request("Bas_ItemOutDis.aspx", "menuId=I19");
            SiteHarness.LogIn(OperId);
            var page = NewPage<ProCode_Bas_ItemOutDis>();
            GridViewEx grid = C<GridViewEx>(page, "gvOrderList");
            // The grid gets its bound columns by hand, under the field names the page binds, so
            // DataTableBing has columns to fill.
            foreach (string col in new[] { "chkItem", "item_no", "item_name" })
            {
                grid.Columns.Add(new BoundFieldEx { DataField = col, ColName = col, HeaderText = col });
            }
            // Both states go into the radio list first, because a ListControl throws when
            // SelectedValue names a value it does not hold.
            Items(page, "rdoItemState", "1", "0");
            C<RadioButtonList>(page, "rdoItemState").SelectedValue = state;
            C<Controls_UCBaseCode>(page, "ucCls").objNo.Text = "I19C";
            grid.DataTableBing();
            // Each entry in hidChkRow is a comma, a row index, '#' and the item number, so
            // ",1#I19D2" picks row 1, item I19D2.
            C<TextBox>(page, "hidChkRow").Text = checkedRows;
            return page;
        }

        [Fact]
        public void ASelectedItemIsDiscardedAndRecoveredButNotOverAnItemOfTheSameNumber()
        {
            var page = Listed("1", ",1#I19D2");
            // Both I19C items are listed in the normal state before anything is discarded.
            Assert.Equal(2, C<GridViewEx>(page, "gvOrderList").DtSource.Rows.Count);
            Click(page, "btnOut_Click");
            Assert.True(SiteHarness.ScriptContains(page, "商品废弃成功"));
            Assert.Equal("I19D1", Items("t_bd_item_info"));
            Assert.Equal("I19D2", Items("t_bd_item_info_dis"));

            // An older discarded copy of I19D1 is planted while I19D1 is still normal, so
            // recovering it meets an item of the same number.
            Exec("INSERT INTO t_bd_item_info_dis (item_no, item_name, item_clsno) VALUES ('I19D1', N'I19旧', 'I19C')");
            page = Listed("0", ",0#I19D1,1#I19D2");
            Click(page, "btnRecover_Click");
            Assert.True(SiteHarness.ScriptContains(page, "商品恢复成功"));
            Assert.Equal("I19D1,I19D2", Items("t_bd_item_info"));
            Assert.Equal("I19D1", Items("t_bd_item_info_dis"));
            // The normal I19D1 keeps its own name rather than the planted one, and its discarded
            // copy stays behind, while I19D2 moves back in full.
            Assert.Equal("I19废弃一", Query("SELECT item_name FROM t_bd_item_info WHERE item_no = 'I19D1'").Rows[0][0]);
        }

        /// <summary>The page as an import that found no item numbers in its sheet leaves it.</summary>
        private static void ImportedNothing(ProCode_Bas_ItemOutDis page)
        {
            // ViewState is protected on Control, so reflection reads the page's StateBag in order
            // to set the import values.
            var state = (System.Web.UI.StateBag)typeof(System.Web.UI.Control).GetProperty("ViewState",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page);
            state["isImport"] = true;
            // With isImport set and an empty list of imported numbers, the test expects each
            // handler to report that nothing was chosen, even though both items are listed.
            state["importCardId"] = new System.Collections.Generic.List<string>();
        }

        [Fact]
        public void AnImportThatYieldedNoItemNumbersDiscardsAndRecoversNothing()
        {
            var page = Listed("1", string.Empty);
            ImportedNothing(page);
            Click(page, "btnOut_Click");
            Assert.True(SiteHarness.ScriptContains(page, "没有选择任何需要废弃的商品"));
            Assert.Equal("I19D1,I19D2", Items("t_bd_item_info"));

            // Both items are moved to the discarded table by a copy and then a delete, so the
            // recovery page has rows to list.
            Exec("INSERT INTO t_bd_item_info_dis (item_no, item_name, item_clsno) SELECT item_no, item_name, item_clsno FROM t_bd_item_info WHERE item_no LIKE 'I19D%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'I19D%'");
            page = Listed("0", string.Empty);
            ImportedNothing(page);
            Click(page, "btnRecover_Click");
            Assert.True(SiteHarness.ScriptContains(page, "没有选择任何需要恢复的商品"));
            // Nothing came back: the normal table holds no I19D row.
            Assert.Equal(string.Empty, Items("t_bd_item_info"));
        }
    }
}
