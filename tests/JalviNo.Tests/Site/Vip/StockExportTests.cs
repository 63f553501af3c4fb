/*
 * Exports the branch stock and stock-sale queries to Excel through each page's query handler and
 * reads the file back with NPOI. Export builds and fills the page under the harness request. It
 * then swaps the current context for one backed by BinaryRequest, clicks, and flushes. This
 * captures the response bytes, which are parsed as a workbook and compared row by row through Row.
 * The constructor seeds one branch, one item, its stock and three sale flows, and Dispose removes
 * them.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Web.UI.WebControls;
using NPOI.HSSF.UserModel;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Vip
{
    /// <summary>
    /// The branch stock and stock-sale queries exported to Excel through the pages' own handlers, the file read back.
    /// </summary>
    public class StockExportTests : SettingsPage
    {
        /// <summary>A request whose response body is kept as bytes (the export writes a binary file).</summary>
        private class BinaryRequest : SimpleWorkerRequest
        {
            /// <summary>
            /// Every chunk the response sends is appended in order, so the whole file is present
            /// once the response is flushed.
            /// </summary>
            public readonly MemoryStream Body = new MemoryStream();

            public BinaryRequest(string page) : base("/", SiteHarness.SiteRoot, page, "", new StringWriter())
            {
            }

            /// <summary>
            /// Overriding this keeps the binary body out of the StringWriter given to the base
            /// constructor, so the exact bytes reach NPOI.
            /// </summary>
            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Body.Write(data, 0, length);
            }
        }

        public StockExportTests()
        {
            CleanUp();
            // The seed is one branch, one item of brand V21M with stock 1234 and prices 3 and 5.5,
            // and three flows. Inside the queried range there is 4 with sell_way A and 1 with B.
            // The third flow, 9 with A, falls outside it.
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES ('V21B', N'V21门店')");
            Exec("INSERT INTO t_bd_item_info (item_no, item_name, item_brand, in_price, sale_price) VALUES ('V21I1', N'V21商品', 'V21M', 3, 5.5)");
            Exec("INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty) VALUES ('V21B', 'V21I1', 1234)");
            Exec("INSERT INTO t_rm_saleflow (branch_no, item_no, sale_qnty, sell_way, oper_date) VALUES ('V21B', 'V21I1', 4, 'A', '2026-03-02'), ('V21B', 'V21I1', 1, 'B', '2026-03-03'), ('V21B', 'V21I1', 9, 'A', '2025-01-01')");
        }

        public override void Dispose()
        {
            CleanUp();
            base.Dispose();
        }

        private static void CleanUp()
        {
            // Flows and stock rows go first, then the item, then the branch.
            Exec("DELETE FROM t_rm_saleflow WHERE item_no LIKE 'V21%'");
            Exec("DELETE FROM t_im_branch_stock WHERE item_no LIKE 'V21%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'V21%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'V21%'");
        }

        /// <summary>
        /// The fill callback runs against the page before the context is swapped. The Flush pushes
        /// the buffered export through SendResponseFromMemory, and without it Body could be
        /// incomplete.
        /// </summary>
        private static HSSFWorkbook Export<T>(string pageName, Action<T> fill) where T : System.Web.UI.Page, new()
        {
            SiteHarness.Request(pageName);
            SiteHarness.LogIn(OperId);
            T page = NewPage<T>();
            fill(page);
            var request = new BinaryRequest(pageName);
            HttpContext.Current = new HttpContext(request);
            SiteHarness.Attach(page);
            Click(page, "btnQuery_Click");
            HttpContext.Current.Response.Flush();
            return new HSSFWorkbook(new MemoryStream(request.Body.ToArray()));
        }

        private static string[] Row(HSSFWorkbook book, int row)
        {
            // Each cell's ToString returns the text as the export wrote it, e.g. stock 1234 as
            // "1,234".
            return book.GetSheetAt(0).GetRow(row).Cells.Select(c => c.ToString()).ToArray();
        }

        [Fact]
        public void TheBranchStockOfABrandIsExportedWithFormattedQuantities()
        {
            // Only the brand filter is set. GetRow(2) being null shows the V21I1 row is the only
            // data row, with prices at two decimals.
            var book = Export<ProCode_Stm_RptBranchStockQuery>("ProCode_Stm_RptBranchStockQuery.aspx", p => C<Controls_UCBaseCode>(p, "ucTrandMark").objNo.Text = "V21M");
            Assert.Equal("门店库存分布报表", book.GetSheetName(0));
            Assert.Equal(new[] { "机构编码", "机构名称", "货号", "自编码", "品名", "进价", "零售价", "库存数量" }, Row(book, 0));
            Assert.Equal(new[] { "V21B", "V21门店", "V21I1", "", "V21商品", "3.00", "5.50", "1,234" }, Row(book, 1));
            Assert.Null(book.GetSheetAt(0).GetRow(2));
        }

        [Fact]
        public void TheStockSaleExportCountsSalesLessReturnsWithinTheDates()
        {
            var book = Export<ProCode_Stm_RptBranchStockSaleQuery>("ProCode_Stm_RptBranchStockSaleQuery.aspx", p =>
            {
                C<TextBox>(p, "txtItemNo").Text = "V21I1";
                C<Controls_UCOperDate>(p, "txtOperDate").Text = "2026-03-01";
                C<Controls_UCOperDate>(p, "txtOperDate").Text2 = "2026-03-31";
            });
            Assert.Equal("商品分布库存表(含销售)", book.GetSheetName(0));
            // With the range set, the last column counts the A flows less the B flows inside it: 4
            // − 1 = 3. The earlier 9 is left out.
            Assert.Equal("销售数量", Row(book, 0).Last());
            Assert.Equal("3", Row(book, 1).Last());
        }

        [Fact]
        public void TheStockSaleExportWithoutThePurchasePriceRightKeepsItsRowsWithoutThePrice()
        {
            var book = Export<ProCode_Stm_RptBranchStockSaleQuery>("ProCode_Stm_RptBranchStockSaleQuery.aspx", p =>
            {
                C<TextBox>(p, "txtItemNo").Text = "V21I1";
                // The PriceRight value is set inside fill, before the click. The header then loses
                // the 进价 column the stock export has, the row stays, and the sale price shows four
                // decimals.
                JalviNo.CalteNo.PublicComponent.BasePage.GVar.PriceRight = "011111";
            });
            Assert.Equal(new[] { "机构编码", "机构名称", "货号", "自编码", "品名", "零售价", "库存数量", "销售数量" }, Row(book, 0));
            // No range is given here, so all three flows count: 4 + 9 − 1 = 12.
            Assert.Equal(new[] { "V21B", "V21门店", "V21I1", "", "V21商品", "5.5000", "1,234", "12" }, Row(book, 1));
        }

        [Fact]
        public void AStockQueryWithoutItemClassOrBrandIsRefused()
        {
            SiteHarness.Request("ProCode_Stm_RptBranchStockQuery.aspx");
            SiteHarness.LogIn(OperId);
            var page = NewPage<ProCode_Stm_RptBranchStockQuery>();
            // Only a warehouse is given, with no class, brand or item, so the query alerts instead
            // of exporting.
            C<Controls_UCBaseCode>(page, "ucWarehouse").objNo.Text = "V21B";
            Click(page, "btnQuery_Click");
            Assert.True(SiteHarness.ScriptContains(page, "类别、品牌、货号至少应选其中一个条件"));
        }
    }
}
