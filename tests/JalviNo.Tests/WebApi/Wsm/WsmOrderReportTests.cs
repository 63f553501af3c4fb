/*
 * Checks the wholesale order (SS) reports against the seeded orders: item rankings by ordered
 * amount and quantity, remaining quantities per item, the expired and stopped order reports, and
 * their paged sheet-number lists. Each test logs in as a fresh operator, either in W171 or in
 * branch 0000, and the expected rows follow from that branch scope.
 */
using System.Linq;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.WebApi;
using JalviNo.CalteNo.WebApi.Wsm;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.WebApi.Wsm.WsmProfitReportTests;

namespace JalviNo.Tests.WebApi.Wsm
{
    /// <summary>
    /// 批发订货单（SS）：W171 的 W1701 订28（已出5）金额140、W1702 订13（已出3）金额130、W1703 订50金额50；
    /// 过期未结束的只有 W17SS1（W172 另有 W17SS5），终止的是 W17SS3。
    /// </summary>
    [Collection("Site")]
    public class WsmOrderReportTests
    {
        static WsmOrderReportTests()
        {
            WsmData.Ensure();
        }

        /// <summary>
        /// Rankings use the ordered quantity, not the delivered one, number rows from 1 and label
        /// the footer as the total. Left quantity is ordered minus delivered: W1701 gives 28 − 5 =
        /// 23 and 23 × 5 = 115, and the footer sums 23 + 10 + 50 = 83.
        /// </summary>
        [Fact]
        public void RankingsNumberTheItemsByOrderedAmountOrQuantity()
        {
            ApiLogin.As("W17op10", "W171", "3");
            var byAmt = new RptWholesaleRankingByAmtController().Query(Args());
            Assert.Equal(new[] { "1:W1701:140", "2:W1702:130", "3:W1703:50" }, byAmt.rows.Select(r => r.rank_no + ":" + r.item_no + ":" + r.order_amt.ToString("0")).ToArray());
            Assert.Equal("合计", byAmt.footer.Single().rank_no);
            Assert.Equal(320m, byAmt.footer.Single().order_amt);

            var byNum = new RptWholesaleRankingByNumController().Query(Args());
            Assert.Equal(new[] { "1:W1703:50", "2:W1701:28", "3:W1702:13" }, byNum.rows.Select(r => r.rank_no + ":" + r.item_no + ":" + r.order_qnty.ToString("0")).ToArray());

            var items = new RptSSItemQueryController().Query(Args(", sort:'left_amt', order:'desc'"));
            Assert.Equal(new[] { "W1701:5:23:115", "W1702:3:10:100", "W1703:0:50:50" },
                items.rows.Select(r => string.Join(":", r.item_no, r.real_qnty.ToString("0"), r.left_qnty.ToString("0"), r.left_amt.ToString("0"))).ToArray());
            Assert.Equal(83m, items.footer.Single().left_qnty);
        }

        /// <summary>
        /// For W171 only W17SS1 is expected: W17SS2 is still valid, W17SS3 is stopped, W17SS4 is
        /// ended and W17SS5 is in W172. Its left amounts add to 75 + 100 = 175.
        /// </summary>
        [Fact]
        public void ExpiredAndStoppedOrderReportsTakeOnlyTheirSheets()
        {
            ApiLogin.As("W17op11", "W171", "3");
            var expired = new RptExpiredOrderQueryController().Query(Args());
            Assert.Equal(new[] { "W17SS1:2026-11-10:W1701:15:75", "W17SS1:2026-11-10:W1702:10:100" },
                expired.rows.Select(r => string.Join(":", r.sheet_no, r.valid_date, r.item_no, r.left_qnty.ToString("0"), r.left_amt.ToString("0"))).ToArray());
            Assert.Equal(175m, expired.footer.Single().left_amt);
            Assert.Equal("W17SS3", new RptStopOrderQueryController().Query(Args()).rows.Single().sheet_no);
        }

        [Fact]
        public void SheetNoListsPageTheExpiredOrStoppedOrdersInTheBranchScope()
        {
            ApiLogin.As("W17op12", "W171", "3");
            // The search text 'W17-SS' is still expected to find W17SS3, the only stopped sheet in
            // W171.
            var stopped = new RptStopOrderQueryController().QuerySheetNoList(JObject.Parse("{rows:10, page:1, query:'W17-SS'}"));
            Assert.True(stopped.success, stopped.message);
            Assert.Equal(new[] { "W17SS3" }, stopped.rows.Select(r => (string)JObject.FromObject(r)["sheet_no"]).ToArray());
            Assert.Equal(1, stopped.total);

            // With branch 0000 both expired orders, W17SS1 and W17SS5, are in scope. Total is 2,
            // and page 2 of size 1 holds W17SS5 with its customer's number and name.
            ApiLogin.As("W17op13", "0000", "0");
            var expired = new RptExpiredOrderQueryController().QuerySheetNoList(JObject.Parse("{rows:1, page:2, query:'W17SS'}"));
            Assert.Equal(2, expired.total);
            var row = JObject.FromObject(expired.rows.Single());
            Assert.Equal("W17SS5:W17C1:城东超市", row["sheet_no"] + ":" + row["supcust_no"] + ":" + row["sup_name"]);

            // A body without page fails and returns the ArgNull message naming page.
            var noPage = new RptExpiredOrderQueryController().QuerySheetNoList(JObject.Parse("{rows:1}"));
            Assert.False(noPage.success);
            Assert.Equal(string.Format(Message.ArgNull, "page"), noPage.message);
        }
    }
}
