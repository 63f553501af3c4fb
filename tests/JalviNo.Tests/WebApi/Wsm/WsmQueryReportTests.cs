/*
 * Checks the wholesale item-class query, the customer sales query and the sales commission reports
 * against the seeded W171 and W172 sheets. Each test reads rows through the controllers with Args.
 * It switches from a W171 login to branch 0000 where a report must reach W172's data or a branch
 * named in the request.
 */
using System.Linq;
using JalviNo.CalteNo.WebApi.Wsm;
using Xunit;
using static JalviNo.Tests.WebApi.Wsm.WsmProfitReportTests;

namespace JalviNo.Tests.WebApi.Wsm
{
    /// <summary>
    /// 批发商品类别查询、客户销售查询、销售提成：W171 批发110（W17C1 70、W17C2 40）、退货10（W17C1），W172 批发500。
    /// </summary>
    [Collection("Site")]
    public class WsmQueryReportTests
    {
        static WsmQueryReportTests()
        {
            WsmData.Ensure();
        }

        /// <summary>
        /// Detail rows are keyed by sheet and item, and a return puts its quantity in ri_qnty with
        /// a negative real amount. The W17A01 summary sells 10 + 4 = 14 for 90, takes back 2 and
        /// nets 12 for 80.
        /// </summary>
        [Fact]
        public void ItemClassQueryListsEachSheetLineAndSumsClassesOfTheChosenBranch()
        {
            ApiLogin.As("W17op5", "W171", "3");
            var detail = new RptWholesaleItemClsQueryDetailController().Query(Args());
            Assert.Equal(new[] { "W17RI1|W1701:0:2:-10", "W17SO1|W1701:10:0:50", "W17SO1|W1703:2:0:20", "W17SO2|W1702:4:0:40" },
                detail.rows.Select(r => string.Join(":", r.group_key, r.so_qnty.ToString("0"), r.ri_qnty.ToString("0"), r.real_amt.ToString("0"))).ToArray());
            var footer = detail.footer.Single();
            Assert.Equal("合计", footer.sheet_no);
            Assert.Equal(new[] { 110m, 10m, 100m }, new[] { footer.so_amt, footer.ri_amt, footer.real_amt });

            var cls = new RptWholesaleItemClsQueryClsSummaryController().Query(Args()).rows.First();
            Assert.Equal(new object[] { "W17A01", "饼干", 14m, 90m, 2m, 12m, 80m }, new object[] { cls.item_clsno, cls.item_clsname, cls.so_qnty, cls.so_amt, cls.ri_qnty, cls.real_qnty, cls.real_amt });

            // Under branch 0000, branch_no in the request selects W172, whose only sheet is
            // W17SO3.
            ApiLogin.As("W17op6", "0000", "0");
            var other = new RptWholesaleItemClsQuerySheetSummaryController().Query(Args(", branch_no:'W172'"));
            Assert.Equal("W17SO3:W17C1:城东超市:500", string.Join(",", other.rows.Select(r => r.sheet_no + ":" + r.supcust_no + ":" + r.sup_name + ":" + r.real_amt.ToString("0"))));
        }

        /// <summary>
        /// Area rows come from the customers' classes: W17C1 is in W17K1 and W17C2 in W17K2. W17C1
        /// nets 70 − 10 = 60, so the footer is 60 + 40 = 100.
        /// </summary>
        [Fact]
        public void CustomerSalesSumByCustomerAreaAndByCustomerAndTopClass()
        {
            ApiLogin.As("W17op7", "W171", "3");
            var area = new RptCustSaleQueryAreaSummaryController().Query(Args());
            Assert.Equal(new[] { "W17K1:城区:70:10:60", "W17K2:郊区:40:0:40" },
                area.rows.Select(r => string.Join(":", r.supcust_clsno, r.supcust_clsname, r.so_amt.ToString("0"), r.ri_amt.ToString("0"), r.real_amt.ToString("0"))).ToArray());
            Assert.Equal(100m, area.footer.Single().real_amt);

            // W17C1/W17A (50 − 10 = 40) and W17C2/W17A (40) tie ahead of W17C1/W17B (20). The test
            // expects W17C1 first among the tied rows.
            var big = new RptCustSaleQueryCusBigClsController().Query(Args(", sort:'real_amt', order:'desc'"));
            Assert.Equal(new[] { "W17C1:W17A:40", "W17C2:W17A:40", "W17C1:W17B:20" },
                big.rows.Select(r => r.supcust_no + ":" + r.item_clsno + ":" + r.real_amt.ToString("0")).ToArray());
            var oper = new RptCustSaleQueryCusOperController().Query(Args(", supcust_no:'W17C2'")).rows.Single();
            Assert.Equal("W17C2:W17O1:制单员:40", string.Join(":", oper.supcust_no, oper.oper_id, oper.oper_name, oper.real_amt.ToString("0")));
        }

        /// <summary>
        /// Commission is the item's rate applied to its net amount. W17M1 has W1701's 40 at 10% = 4
        /// plus W1703 with no rate, W17M2 has W1702's 40 at 5% = 2, and the footer is 6.
        /// </summary>
        [Fact]
        public void CommissionsTakeTheItemsRateOnNetSalesOfEachSalesman()
        {
            ApiLogin.As("W17op8", "W171", "3");
            var summary = new RptSaleCommissionsSummaryController().Query(Args());
            Assert.Equal(new[] { "W17M1:小李:60:4", "W17M2:小张:40:2" },
                summary.rows.Select(r => string.Join(":", r.sale_man, r.sale_name, r.real_amt.ToString("0"), r.commission_amt.ToString("0"))).ToArray());
            Assert.Equal(6m, summary.footer.Single().commission_amt);

            var cls = new RptSaleCommissionsClsController().Query(Args());
            Assert.Equal(new[] { "W17M1|W17A01:4", "W17M1|W17B:0", "W17M2|W17A01:2" }, cls.rows.Select(r => r.group_key + ":" + r.commission_amt.ToString("0")).ToArray());

            // Under branch 0000, W17M1's W1701 also includes W172's sale: 50 − 10 + 500 = 540,
            // with commission 54.
            ApiLogin.As("W17op9", "0000", "0");
            var all = new RptSaleCommissionsItemController().Query(Args(", sale_man:'W17M1'"));
            Assert.Equal(new[] { "W1701:540:54", "W1703:20:0" }, all.rows.Select(r => r.item_no + ":" + r.real_amt.ToString("0") + ":" + r.commission_amt.ToString("0")).ToArray());
        }
    }
}
