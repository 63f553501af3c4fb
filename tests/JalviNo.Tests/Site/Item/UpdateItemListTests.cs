/*
 * Drives the batch-update item list through its query and delete handlers. The constructor seeds
 * two items with sale_flag "0" and one with "1", a barcode for I19U2 and a t_im_flow row for
 * I19U1. Page opens a fresh page and runs the keyword query, and Listed reads back the item
 * numbers the grid then holds.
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
    /// The batch-update item list (ProCode_Bas_UpdateItemList) through the page's own handlers: a keyword query and deletion.
    /// </summary>
    public class UpdateItemListTests : SettingsPage
    {
        public UpdateItemListTests()
        {
            CleanUp();
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, sale_flag) VALUES ('I19U1', N'I19批改一', '0'), ('I19U2', N'I19批改二', '0'), ('I19U3', N'I19批改停售', '1')");
            Exec("INSERT INTO t_bd_item_barcode (item_barcode, item_no) VALUES ('I19UBAR2', 'I19U2')");
            Exec("INSERT INTO t_im_flow (item_no, branch_no) VALUES ('I19U1', 'I19B')");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            Exec("DELETE FROM t_im_flow WHERE item_no LIKE 'I19U%'");
            Exec("DELETE FROM t_bd_item_barcode WHERE item_no LIKE 'I19U%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'I19U%'");
        }

        private static ProCode_Bas_UpdateItemList Page(string keyword)
        {
            SiteHarness.Request("ProCode_Bas_UpdateItemList.aspx", "menuId=I19");
            SiteHarness.LogIn(OperId);
            var page = NewPage<ProCode_Bas_UpdateItemList>();
            C<TextBox>(page, "txtItemNo").Text = keyword;
            Click(page, "btnQuery_Click");
            return page;
        }

        private static string[] Listed(System.Web.UI.Page page)
        {
            return C<GridViewEx>(page, "gvOrderList").DtSource.Rows.Cast<DataRow>().Select(r => r["item_no"].ToString().Trim()).ToArray();
        }

        [Fact]
        public void TheKeywordListsNormalItemsAndDeletingRefusesAnItemInUse()
        {
            var page = Page("I19U");
            // I19U3, whose sale_flag is "1", is left out of the keyword list.
            Assert.Equal(new[] { "I19U1", "I19U2" }, Listed(page));
            // A barcode also works as the keyword, finding I19U2 through t_bd_item_barcode.
            Assert.Equal(new[] { "I19U2" }, Listed(Page("I19UBAR2")));

            // The item to delete is passed in hidItemN0; I19U1 has a t_im_flow row, and the page
            // refuses to delete it.
            C<TextBox>(page, "hidItemN0").Text = "I19U1";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "已发生业务"));
            C<TextBox>(page, "hidItemN0").Text = "I19U2";
            Click(page, "btnDelete_Click");
            Assert.True(SiteHarness.ScriptContains(page, "删除成功"));
            // Only I19U2 is gone; I19U3 was never chosen for deletion.
            Assert.Equal("I19U1,I19U3", string.Join(",", Query("SELECT item_no FROM t_bd_item_info WHERE item_no LIKE 'I19U%' ORDER BY item_no").Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim())));
            // Deleting the item also removes its barcode row.
            Assert.Equal(0, Query("SELECT item_no FROM t_bd_item_barcode WHERE item_no = 'I19U2'").Rows.Count);
        }
    }
}
