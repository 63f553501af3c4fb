/*
 * Checks that the mobile report and sheet pages show one day's sales and stock figures. The
 * constructor seeds one branch, supplier, item, stock row and two sale flows, then logs in through
 * the API on that branch. Open reads a page's markup, builds its Web API calls with
 * PhoneMarkup.Calls, fills the typed boxes from Fields and posts each call. The tests then read
 * the answers by action name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalviNo.CalteNo.Web.PhoneWeb2.Area.Pur;
using JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt;
using JalviNo.Tests.WebApi;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site.Phone
{
    /// <summary>
    /// What a page shows is what the action its markup calls answers for the page's fields. Store P22B sold item P22I1
    /// (supplier P22S, 7 in stock) on 2023-02-22: 2 for 20 and a return of 1 for 5; no other sales on that day.
    /// </summary>
    [Collection("Site")]
    public class PhoneFigureTests : IDisposable
    {
        /// <summary>
        /// These are the values a user would type, keyed by field name. The branch is listed under
        /// both branch_no and branchNo because pages use either spelling. A name not listed gets
        /// "", which Calls sends only for text boxes.
        /// </summary>
        private static readonly Dictionary<string, string> Fields = new Dictionary<string, string>
        {
            { "date", "2023-02-22" }, { "start_date", "2023-02-22" }, { "end_date", "2023-02-22" }, { "branch_no", "P22B" }, { "branchNo", "P22B" },
            { "supNo", "P22S" }, { "searchVal", "P22I" }, { "item_no", "P22I1" }
        };

        public PhoneFigureTests()
        {
            // Rows left by an interrupted run are removed first, so the inserts below do not clash
            // with existing keys.
            Dispose();
            // Flow P22F1 sells 2 for 20 and P22F2 returns 1 for 5, using a different sell_way. The
            // expected figures follow from these: quantity 2 − 1 = 1, amount 20 − 5 = 15, with
            // stock 7 as seeded.
            Exec(@"INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type) VALUES ('P22B', N'手机店', '3');
                   INSERT INTO t_bd_supcust_info (supcust_no, sup_name, supcust_flag) VALUES ('P22S', N'手机供应商', 'S');
                   INSERT INTO t_bd_item_info (item_no, item_name, main_supcust) VALUES ('P22I1', N'手机饼干', 'P22S');
                   INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty) VALUES ('P22B', 'P22I1', 7);
                   INSERT INTO t_rm_saleflow (flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_id, oper_date) VALUES ('P22F1', 'P22B', 'P22I1', 2, 20, 'A', '1001', '2023-02-22 10:00');
                   INSERT INTO t_rm_saleflow (flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_id, oper_date) VALUES ('P22F2', 'P22B', 'P22I1', 1, 5, 'B', '1001', '2023-02-22 11:00')");
            // The session belongs to operator P22OP on branch P22B. A page whose branch box is
            // left empty therefore answers for P22B, as the last test checks.
            ApiLogin.As("P22OP", "P22B", "3");
        }

        public void Dispose()
        {
            // Every seeded row is removed by its P22 key. This runs both before seeding and after
            // each test.
            Exec(@"DELETE FROM t_rm_saleflow WHERE flow_no LIKE 'P22%'; DELETE FROM t_im_branch_stock WHERE branch_no = 'P22B';
                   DELETE FROM t_bd_item_info WHERE item_no LIKE 'P22%'; DELETE FROM t_bd_supcust_info WHERE supcust_no = 'P22S';
                   DELETE FROM t_bd_branch_info WHERE branch_no = 'P22B'");
        }

        /// <summary>The answers of the page's calls, by action, with the page's own fields and the test's values where the user types them
        /// (none in the boxes named as left empty).</summary>
        private static Dictionary<string, JObject> Open(Type page, params string[] leftEmpty)
        {
            // Answers are keyed by action, so when a page calls the same action twice, only the
            // last answer is kept.
            var answers = new Dictionary<string, JObject>();
            // A name listed in leftEmpty gets "" even when Fields has a value for it. The page
            // then sends it empty, as a user who left the box blank would.
            foreach (var call in PhoneMarkup.Calls(File.ReadAllText(PhoneMarkup.FileOf(page)), name => !leftEmpty.Contains(name) && Fields.TryGetValue(name, out string v) ? v : ""))
            {
                // Calls sets gridFlag only for data-report elements. For those, the same body is
                // posted first to the action with /Query replaced by /CreateReportSum, and that
                // answer is discarded. An action without /Query is simply posted twice.
                if (call.Item2["gridFlag"] != null)
                {
                    ApiRoutes.Post(call.Item1.Replace("/Query", "/CreateReportSum"), call.Item2.ToString());
                }
                answers[call.Item1] = ApiRoutes.Post(call.Item1, call.Item2.ToString());
            }
            return answers;
        }

        [Fact]
        public void ReportPagesShowTheDaysFigures()
        {
            JObject today = Open(typeof(RptTodaySales))["SalesStatistics/LoadDailySalesSummeries"];
            // sale_amt counts only the sale, 20. real_amt subtracts the return, 20 − 5 = 15.
            Assert.Equal(20m, (decimal)today["data"]["sale_amt"]);
            Assert.Equal(15m, (decimal)today["data"]["real_amt"]);

            JObject store = Open(typeof(RptSaleQueryByStore))["RptSaleSummaryDateAnalyze/Query"];
            // An answer without success counts as succeeded. On failure, its message becomes the
            // assertion text.
            Assert.True(store["success"] == null || (bool)store["success"], (string)store["message"]);
            // Single requires exactly one row, since the seeded flows fall on one day.
            JToken row = store["rows"].Single();
            Assert.Equal("2023-02-22", (string)row["sale_date"]);
            Assert.Equal(15m, (decimal)row["real_amt"]);
        }

        [Fact]
        public void SheetPageFindsTheItemOfItsSupplierAndItsSalesAndStockInTheBranch()
        {
            Dictionary<string, JObject> po = Open(typeof(MPOSheet));
            Assert.Contains("P22B", po["Common/MQueryBranchesForSheet"]["data"].Select(b => (string)b["id"]));
            Assert.Contains("P22S", po["Common/MQuerySupplies"]["data"].Select(s => (string)s["id"]));
            // The search text P22I matches only the seeded item, so exactly one item comes back.
            Assert.Equal(new[] { "P22I1" }, po["Common/MQueryItems"]["data"].Select(i => (string)i["item_no"]).ToArray());
            JToken info = po["Common/MQueryItemSaleInfo"]["data"].Single();
            // This is the branch's row for the item: quantity 2 − 1 = 1, amount 15 and stock 7.
            Assert.Equal(new[] { 1m, 15m, 7m }, new[] { (decimal)info["sale_qty"], (decimal)info["sale_amt"], (decimal)info["stock_qty"] });
        }

        [Fact]
        public void ItemPageWithItsBranchBoxEmptyShowsTheLoginBranchsFigures()
        {
            // Leaving branch_no empty makes the page send it blank. The answer still names P22B,
            // the login branch.
            JToken info = Open(typeof(RptItemQuery), "branch_no")["Common/MQueryItemSaleInfo"]["data"].Single();
            Assert.Equal("P22B", (string)info["branch_no"]);
            Assert.Equal(new[] { 1m, 15m, 7m }, new[] { (decimal)info["sale_qty"], (decimal)info["sale_amt"], (decimal)info["stock_qty"] });
        }
    }
}
