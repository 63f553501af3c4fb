/*
 * Checks the wholesale profit reports and provides Args, the shared request body that the other
 * Wsm test classes import statically. One test posts a query to each controller in the Wsm
 * namespace through the registered Web API routes and requires success with rows. The others call
 * controllers directly and check branch, area, class, item, customer and per-sheet profit figures
 * built from the seeded sales and the return. A W171 login limits results to that branch, while
 * branch 0000 also sees W172.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using JalviNo.CalteNo.WebApi;
using JalviNo.CalteNo.WebApi.Wsm;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalviNo.Tests.WebApi.Wsm
{
    /// <summary>
    /// 批发毛利：W171 的批发减退货（数量14、金额100、成本68、毛利32），W172 毛利200；未审核的单据不算。
    /// </summary>
    [Collection("Site")]
    public class WsmProfitReportTests
    {
        static WsmProfitReportTests()
        {
            WsmData.Ensure();
        }

        /// <summary>
        /// Builds the standard body: page 1 of 10 rows, a grid flag, the seeded month and class
        /// prefix W17. extra is spliced in before the closing brace, and tests that repeat rows,
        /// page or sort there expect the later value to apply.
        /// </summary>
        internal static JObject Args(string extra = "")
        {
            return JObject.Parse("{rows:10, page:1, gridFlag:'w17', start_date:'2026-11-01', end_date:'2026-11-30', item_clsno:'W17'" + extra + "}");
        }

        [Fact]
        public void EveryWholesaleReportAnswersThroughTheRoutesWithRows()
        {
            // Each controller must return at least one row, so the seeded data has to reach every
            // report for a W171 login.
            ApiLogin.As("W17op1", "W171", "3");
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            config.EnsureInitialized();
            // Route names come from dropping the Controller suffix. The fixed count of 36 fails
            // the test when a controller joins or leaves the namespace unnoticed.
            var names = typeof(RptWholesaleQueryController).Assembly.GetTypes()
                .Where(t => t.Namespace == "JalviNo.CalteNo.WebApi.Wsm" && t.Name.EndsWith("Controller")).Select(t => t.Name.Replace("Controller", "")).ToList();
            Assert.Equal(36, names.Count);
            // HttpServer runs the configured pipeline in memory, so each request passes through
            // routing and JSON handling without a network listener.
            using (var server = new HttpServer(config))
            using (var client = new HttpClient(server))
            {
                foreach (string name in names)
                {
                    HttpResponseMessage response = client.PostAsync("http://localhost/api/" + name + "/Query", new StringContent(Args().ToString(), Encoding.UTF8, "application/json")).Result;
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    JObject answer = JObject.Parse(response.Content.ReadAsStringAsync().Result);
                    Assert.True((bool)answer["success"], name + ": " + (string)answer["message"]);
                    Assert.True(((JArray)answer["rows"]).Count > 0, name);
                }
            }
        }

        /// <summary>
        /// W171's single row nets the return: quantity 14, amount 100, cost 68, profit 32. W172's
        /// W17SO3 stays out.
        /// </summary>
        [Fact]
        public void ProfitByBranchNetsReturnsAndTheStoreSeesOnlyItsOwnSheets()
        {
            ApiLogin.As("W17op1", "W171", "3");
            var store = new RptWholesaleProfitBranchSummaryController().Query(Args());
            Assert.True(store.success, store.message);
            var row = store.rows.Single();
            Assert.Equal(new object[] { "W171", "批发一部", 14m, 100m, 68m, 32m }, new object[] { row.branch_no, row.branch_name, row.sale_qnty, row.sale_amt, row.cost_amt, row.profit_amt });
            Assert.Equal("合计", store.footer.Single().branch_no);

            // Branch 0000 sees both areas, so the footer adds 32 + 200 = 232.
            ApiLogin.As("W17op2", "0000", "0");
            var area = new RptWholesaleProfitBranchAreaSummaryController().Query(Args());
            Assert.Equal(new[] { "W17Z1:东区:32", "W17Z2:西区:200" }, area.rows.Select(r => r.branch_clsno + ":" + r.branch_clsname + ":" + r.profit_amt.ToString("0")).ToArray());
            Assert.Equal(232m, area.footer.Single().profit_amt);
            Assert.Equal(2, area.total);
        }

        /// <summary>
        /// W17A01's profit is W1701's 40 − 24 = 16 plus W1702's 40 − 32 = 8, giving 24. The
        /// top-class report folds W17A01 into W17A with a sale amount of 50 + 40 − 10 = 80.
        /// </summary>
        [Fact]
        public void ClassReportsTakeTheItemsClassOrItsTopClassAndItemsPageBySort()
        {
            ApiLogin.As("W17op3", "W171", "3");
            var cls = new RptWholesaleProfitClsSummaryController().Query(Args());
            Assert.Equal(new[] { "W17A01:24", "W17B:8" }, cls.rows.Select(r => r.item_clsno + ":" + r.profit_amt.ToString("0")).ToArray());
            var big = new RptWholesaleProfitBigClsSummaryController().Query(Args());
            Assert.Equal(new[] { "W17A:食品:80", "W17B:百货:20" }, big.rows.Select(r => r.item_clsno + ":" + r.item_clsname + ":" + r.sale_amt.ToString("0")).ToArray());

            // Sorted by cost descending, the items are W1702 (32), W1701 (24) and W1703 (12). Page
            // 2 of size 2 therefore holds only W1703, while total still counts 3.
            var page2 = new RptWholesaleProfitItemSummaryController().Query(Args(", rows:2, page:2, sort:'cost_amt', order:'desc'"));
            Assert.Equal(3, page2.total);
            Assert.Equal("W1703", page2.rows.Single().item_no);
            // W17C1 nets 70 − 10 = 60 with profit 28 − 4 = 24, which puts it first in descending
            // sale amount.
            var byCust = new RptWholesaleProfitSupcustSummaryController().Query(Args(", sort:'sale_amt', order:'desc'"));
            Assert.Equal(new[] { "W17C1:60:24", "W17C2:40:8" }, byCust.rows.Select(r => r.supcust_no + ":" + r.sale_amt.ToString("0") + ":" + r.profit_amt.ToString("0")).ToArray());
        }

        /// <summary>
        /// Per-sheet rows split sale and return columns, and a return's real amount is negative.
        /// The item footer for W1701 gives profit (50 − 30) − (10 − 6) = 16.
        /// </summary>
        [Fact]
        public void SummaryAnalyzeSplitsSalesAndReturnsWithItsTotalsAndNeedsTheGridFlag()
        {
            ApiLogin.As("W17op4", "W171", "3");
            var sheets = new RptWholesaleProfitSummarysheetAnalyzeController().Query(Args());
            Assert.Equal(new[] { "W17RI1:RI:0:10:-10", "W17SO1:SO:70:0:70", "W17SO2:SO:40:0:40" },
                sheets.rows.Select(r => string.Join(":", r.sheet_no, r.trans_no, r.so_amt.ToString("0"), r.ri_amt.ToString("0"), r.real_amt.ToString("0"))).ToArray());
            var footer = sheets.footer.Single();
            Assert.Equal(new[] { 110m, 10m, 100m, 68m, 32m }, new[] { footer.so_amt, footer.ri_amt, footer.real_amt, footer.cost_amt, footer.profit_amt });

            var item = new RptWholesaleProfitSummaryitemAnalyzeController().Query(Args(", item_no:'W1701'")).footer.Single();
            Assert.Equal(new[] { 50m, 10m, 16m }, new[] { item.so_amt, item.ri_amt, item.profit_amt });
            // This body lacks gridFlag and the date range, and the query is expected to fail.
            var noFlag = new RptWholesaleProfitSummarycustAnalyzeController().Query(JObject.Parse("{rows:10, page:1}"));
            Assert.False(noFlag.success);
        }
    }
}
