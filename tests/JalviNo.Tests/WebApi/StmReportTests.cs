/*
 * Checks the stock reports and the in-transit reports over stores W731 and W732, with stock, item
 * prices and pending sheets seeded by the static constructor. Stock amounts are quantity times the
 * branch cost price, and sale amounts are quantity times the item's sale price; every expected
 * figure below follows from these. A store login sees only its own stock, while the head-office
 * login sees both branches.
 */
using System.Linq;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.WebApi;
using JalviNo.CalteNo.WebApi.Stm;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.WebApi
{
    /// <summary>
    /// 库存报表：门店 W731、W732 的库存（类别 W7A 两个商品，W7C 一个），在途单据只在 W731。
    /// </summary>
    [Collection("Site")]
    public class StmReportTests
    {
        static StmReportTests()
        {
            // Clears all W7 and W73 rows first so that reruns start from the same data.
            Exec(@"DELETE FROM t_im_branch_stock WHERE branch_no LIKE 'W73%'; DELETE FROM t_bd_item_info WHERE item_no LIKE 'W7%';
                   DELETE FROM t_bd_item_cls WHERE item_clsno LIKE 'W7%'; DELETE FROM t_bd_item_brand WHERE item_brand LIKE 'W7%';
                   DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'W73%'; DELETE FROM t_pm_sheet_detail WHERE sheet_no LIKE 'W7%';
                   DELETE FROM t_pm_sheet_master WHERE sheet_no LIKE 'W7%'");
            // W73 has no brand and sits alone in class W7C. W732 stocks only W71, at a quantity of
            // 100.
            Exec(@"INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type) VALUES ('W731', N'东店', '3');
                   INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type) VALUES ('W732', N'西店', '3');
                   INSERT INTO t_bd_item_cls (item_clsno, item_clsname) VALUES ('W7A', N'粮油');
                   INSERT INTO t_bd_item_cls (item_clsno, item_clsname) VALUES ('W7C', N'日化');
                   INSERT INTO t_bd_item_brand (item_brand, item_brandname) VALUES ('W7B1', N'金牌');
                   INSERT INTO t_bd_item_info (item_no, item_name, item_clsno, item_brand, sale_price) VALUES ('W71', N'大米', 'W7A', 'W7B1', 5);
                   INSERT INTO t_bd_item_info (item_no, item_name, item_clsno, item_brand, sale_price) VALUES ('W72', N'面粉', 'W7A', 'W7B1', 4);
                   INSERT INTO t_bd_item_info (item_no, item_name, item_clsno, item_brand, sale_price) VALUES ('W73', N'香皂', 'W7C', '', 3);
                   INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty, cost_price) VALUES ('W731', 'W71', 10, 4);
                   INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty, cost_price) VALUES ('W731', 'W72', 5, 3);
                   INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty, cost_price) VALUES ('W731', 'W73', 2, 2);
                   INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty, cost_price) VALUES ('W732', 'W71', 100, 4)");
            // Of the four sheets at W731, only W7DO1 and W7PO1 count as in transit: W7PO2 has
            // order_status '2' and W7SS1 is not approved. W7DO1's W72 line is fully received (6 of
            // 6), so nothing of it is outstanding.
            Exec(@"INSERT INTO t_pm_sheet_master (sheet_no, trans_no, branch_no, approve_flag, order_status, oper_date) VALUES ('W7DO1', 'DO', 'W731', '1', '1', '2026-11-02');
                   INSERT INTO t_pm_sheet_master (sheet_no, trans_no, branch_no, approve_flag, order_status, oper_date) VALUES ('W7PO1', 'PO', 'W731', '1', '0', '2026-11-03');
                   INSERT INTO t_pm_sheet_master (sheet_no, trans_no, branch_no, approve_flag, order_status, oper_date) VALUES ('W7PO2', 'PO', 'W731', '1', '2', '2026-11-04');
                   INSERT INTO t_pm_sheet_master (sheet_no, trans_no, branch_no, approve_flag, order_status, oper_date) VALUES ('W7SS1', 'SS', 'W731', '0', '0', '2026-11-05');
                   INSERT INTO t_pm_sheet_detail (sheet_no, item_no, order_qnty, real_qnty, item_price) VALUES ('W7DO1', 'W71', 20, 8, 4);
                   INSERT INTO t_pm_sheet_detail (sheet_no, item_no, order_qnty, real_qnty, item_price) VALUES ('W7DO1', 'W72', 6, 6, 3);
                   INSERT INTO t_pm_sheet_detail (sheet_no, item_no, order_qnty, real_qnty, item_price) VALUES ('W7PO1', 'W71', 30, 0, 4);
                   INSERT INTO t_pm_sheet_detail (sheet_no, item_no, order_qnty, real_qnty, item_price) VALUES ('W7PO2', 'W71', 50, 10, 4);
                   INSERT INTO t_pm_sheet_detail (sheet_no, item_no, order_qnty, real_qnty, item_price) VALUES ('W7SS1', 'W71', 9, 0, 4)");
        }

        [Fact]
        public void ClsAnalyzeSumsTheStoresStockPerClassWithTotals()
        {
            ApiLogin.As("W7op1", "W731", "3");
            // W7A has two items, quantity 10 + 5 = 15, stock 10 × 4 + 5 × 3 = 55 and sales 10 × 5
            // + 5 × 4 = 70. W7C has W73's 2 × 2 = 4 and 2 × 3 = 6, so the footer stock is 55 + 4 =
            // 59. W732's stock does not count for this store login.
            var result = new RptStockQueryClsAnalyzeController().Query(JObject.Parse("{rows:10, page:1, gridFlag:'s1'}"));

            Assert.True(result.success, result.message);
            Assert.Equal(2, result.total);
            Assert.Equal(new[] { "W7A:粮油:2:15:55:70", "W7C:日化:1:2:4:6" },
                result.rows.Select(r => string.Join(":", r.item_clsno, r.item_clsname, r.item_count, r.stock_qty.ToString("0"), r.stock_amt.ToString("0"), r.sale_amt.ToString("0"))).ToArray());
            Assert.Equal(59m, result.footer.Single().stock_amt);
        }

        [Fact]
        public void HeadOfficeSeesEveryBranchAndTheClassFilterTakesSubClasses()
        {
            ApiLogin.As("W7op2", "0000", "0");
            // item_clsno 'W7' is not itself a class but matches both W7A and W7C. W731 therefore
            // shows all 17 units and W732 its 100, for a footer of 117.
            var result = new RptStockQueryBranchAnalyzeController().Query(JObject.Parse("{rows:10, page:1, gridFlag:'s2', item_clsno:'W7'}"));

            Assert.Equal(new[] { "W731:17", "W732:100" }, result.rows.Select(r => r.branch_no + ":" + r.stock_qty.ToString("0")).ToArray());
            Assert.Equal(117m, result.footer.Single().stock_qty);
        }

        [Fact]
        public void WsSumGroupsByTheChosenFieldsAndPrintsForThePos()
        {
            ApiLogin.As("W7op3", "W731", "3");
            // Without groupFields the summary refuses with the ArgNull message naming it.
            var none = new RptStockQueryWSSumController().Query(JObject.Parse("{rows:10, page:1, gridFlag:'s3'}"));
            Assert.False(none.success);
            Assert.Equal(string.Format(Message.ArgNull, "groupFields"), none.message);

            // Grouping by brand puts W73's empty brand (2) before W7B1 (15). Fields not grouped
            // on, such as item_clsno, come back empty.
            var byBrand = new RptStockQueryWSSumController().Query(JObject.Parse("{rows:10, page:1, gridFlag:'s3', groupFields:['item_brand']}"));
            Assert.Equal(new[] { ":2", "W7B1:15" }, byBrand.rows.Select(r => r.item_brand + ":" + r.stock_qty.ToString("0")).ToArray());
            Assert.Equal(new[] { "", "" }, byBrand.rows.Select(r => r.item_clsno).ToArray());

            // The POS print takes no paging. It gives one line per group with name, quantity and
            // stock amount to two decimals, then the total line.
            var print = new RptStockQueryWSSumController().PosPrint(JObject.Parse("{groupFields:['item_clsno']}"));
            Assert.True(print.success, print.message);
            Assert.Equal(new[] { "粮油 15 55.00", "日化 2 4.00", "合计 17 59.00" }, print.data.lines.ToArray());
        }

        [Fact]
        public void RoutingStockCountsOnlyApprovedUnfinishedSheetsStillOnTheWay()
        {
            ApiLogin.As("W7op4", "W731", "3");
            // In-transit quantity is ordered minus received: W71 has 20 − 8 = 12, which at price 4
            // gives 48. W72's 6 − 6 = 0 leaves no row.
            var delivery = new RptRoutingStockQueryDOController().Query(JObject.Parse("{rows:10, page:1, gridFlag:'s4'}"));
            var row = delivery.rows.Single();
            Assert.Equal("W71", row.item_no);
            Assert.Equal(12m, row.routing_qnty);
            Assert.Equal(48m, row.routing_amt);

            // PO lists by sheet, so only W7PO1 (30 − 0) remains, and the unapproved SS sheet
            // yields no rows.
            var orders = new RptRoutingStockQueryPOController().Query(JObject.Parse("{rows:10, page:1, gridFlag:'s4'}"));
            Assert.Equal("W7PO1", orders.rows.Single().sheet_no);
            Assert.Empty(new RptRoutingStockQuerySSController().Query(JObject.Parse("{rows:10, page:1, gridFlag:'s4'}")).rows);

            // The group row joins the three kinds per item, giving W71 12 + 30 + 0 = 42.
            var group = new RptRoutingStockQueryGroupController().Query(JObject.Parse("{rows:10, page:1, gridFlag:'s4'}")).rows.Single();
            Assert.Equal(new[] { 12m, 30m, 0m, 42m }, new[] { group.do_qnty, group.po_qnty, group.ss_qnty, group.routing_qnty });
        }
    }
}
