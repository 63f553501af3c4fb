/*
 * Checks the sales dashboard endpoints, which return figures for one day or one month, against
 * sale lines seeded in a month that holds no other flow. Each endpoint answers with an object
 * whose data member Data turns into a JToken for indexing.
 */
using System;
using System.Collections;
using System.Linq;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.WebApi;
using JalviNo.CalteNo.WebApi.Rpt;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.WebApi
{
    /// <summary>
    /// 销售看板：2031年5月只有这里的流水。5月10日 W621 两笔销售（一笔会员）和一笔退货，W622 一笔；5月20日 W621 一笔。
    /// </summary>
    // The login context is the process's own outside a web request: these run one at a time with the site's tests.
    [Collection("Site")]
    public class SalesStatisticsTests
    {
        static SalesStatisticsTests()
        {
            // The delete covers every branch in the month, not only the seeded ones, so the day
            // and month totals come out exactly.
            Exec("DELETE FROM t_rm_saleflow WHERE oper_date >= '2031-05-01' AND oper_date < '2031-06-01'; DELETE FROM t_rm_oper_target WHERE branch_no = 'W621'");
            Exec("INSERT INTO t_rm_oper_target (branch_no, oper_id, target_date, target_amt) VALUES ('W621', 'W6K', '2031-05-10', 500)");
            // W6D1 is one member bill of 30 + 20 in hour 9. W6D2 (120) and W622's W6D4 (300) fall
            // in hour 14, the return W6D3 of 10 in hour 15, and W6D5 of 600 ten days later.
            Sale("W6D1", "W621", 30, "A", "2031-05-10 09:15", "W6C");
            Sale("W6D1", "W621", 20, "A", "2031-05-10 09:15", "W6C");
            Sale("W6D2", "W621", 120, "A", "2031-05-10 14:30", "");
            Sale("W6D3", "W621", 10, "B", "2031-05-10 15:00", "");
            Sale("W6D4", "W622", 300, "A", "2031-05-10 14:45", "");
            Sale("W6D5", "W621", 600, "A", "2031-05-20 10:00", "");
        }

        private static void Sale(string flow, string branch, decimal money, string way, string date, string card)
        {
            Exec(@"INSERT INTO t_rm_saleflow (flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_id, card_id, oper_date)
                   VALUES (@f, @b, 'W61', 1, @m, @w, 'W6K', @c, @d)", P("@f", flow), P("@b", branch), P("@m", money), P("@w", way), P("@c", card), P("@d", DateTime.Parse(date)));
        }

        /// <summary>
        /// The responses are typed object, so data is read dynamically and converted, which also
        /// works for anonymous response types.
        /// </summary>
        private static JToken Data(object response)
        {
            return JToken.FromObject(((dynamic)response).data);
        }

        [Fact]
        public void DailyFiguresAddUpFromTheDaysSales()
        {
            ApiLogin.As("W6ss1", "0000", "0");
            var controller = new SalesStatisticsController();
            var day = JObject.Parse("{date:'2031-05-10'}");

            var summary = Data(controller.LoadDailySalesSummeries(day));
            // Sales are 50 + 120 + 300 = 470, real after the return is 460, and there are three
            // sale bills. The average bill is real over bills, 460 / 3 = 153.33.
            Assert.Equal(470m, (decimal)summary["sale_amt"]);
            Assert.Equal(460m, (decimal)summary["real_amt"]);
            Assert.Equal(3, (int)summary["bill_count"]);
            Assert.Equal(153.33m, (decimal)summary["avg_bill_amt"]);

            var branches = Data(controller.LoadDailyBranchSales(day));
            // Branches come in descending real amount: W622 with 300, then W621 with 50 + 120 − 10
            // = 160.
            Assert.Equal(new[] { "W622:300", "W621:160" }, branches.Select(b => (string)b["branch_no"] + ":" + ((decimal)b["real_amt"]).ToString("0")).ToArray());

            var hours = Data(controller.LoadDailyHourSales(day));
            // There is one entry per hour, including empty ones, indexed by hour. Hour 9 has 50,
            // hour 14 has 120 + 300 = 420, and hour 15 carries the −10 return, so the hours add up
            // to 460.
            Assert.Equal(24, hours.Count());
            Assert.Equal(50m, (decimal)hours[9]["real_amt"]);
            Assert.Equal(420m, (decimal)hours[14]["real_amt"]);
            Assert.Equal(460m, hours.Sum(h => (decimal)h["real_amt"]));

            var rates = Data(controller.LoadDailyRates(day));
            // The member share is the card bill's 50 over the day's 460, rounded to four places.
            Assert.Equal(Math.Round(50m / 460m, 4), (decimal)rates["vip_rate"]);
        }

        [Fact]
        public void MonthlyFiguresAddUpPerBranchAndAllBranches()
        {
            ApiLogin.As("W6ss2", "0000", "0");
            var controller = new SalesStatisticsController();
            var all = JObject.Parse("{monthDesc:'2031-05', branch_no:'ALL'}");
            var one = JObject.Parse("{monthDesc:'2031-05', branch_no:'W621'}");

            // ALL adds both branches: 460 + 600 = 1060.
            Assert.Equal(1060m, (decimal)Data(controller.LoadMonthlySalesSummeries(all))["real_amt"]);
            var days = Data(controller.LoadMonthlySalesDetail(one));
            // There is one entry per day of the month, and index 19 is the twentieth with W6D5's
            // 600. W621's days sum to 160 + 600 = 760.
            Assert.Equal(31, days.Count());
            Assert.Equal(760m, days.Sum(d => (decimal)d["real_amt"]));
            Assert.Equal(600m, (decimal)days[19]["real_amt"]);

            var ranges = Data(controller.LoadMonthlyAmountDistribution(all));
            // The amount ranges hold four bills in total, one in each of the last four ranges and
            // none in the first.
            Assert.Equal(new[] { 0, 1, 1, 1, 1 }, ranges.Select(r => (int)r["bill_count"]).ToArray());

            var rate = Data(controller.LoadMonthlyCompletedRate(one));
            // The month's 760 against the only target of 500 gives 1.52.
            Assert.Equal(1.52m, (decimal)rate["complete_rate"]);

            var member = Data(controller.LoadMonthlyMemberSales(one));
            Assert.Equal(50m, (decimal)member["vip_amt"]);
            // Members account for 50 and everything else for 760 − 50 = 710.
            Assert.Equal(710m, (decimal)member["other_amt"]);
        }

        [Fact]
        public void MonthlyCallsWithoutMonthOrBranchOrWithAnUnreadableMonthFail()
        {
            ApiLogin.As("W6ss3", "0000", "0");
            var controller = new SalesStatisticsController();

            // Without branch_no the call fails with the ArgNull message naming it. An unparsable
            // month fails too, though no particular message is checked.
            var noBranch = controller.LoadMonthlySalesSummeries(JObject.Parse("{monthDesc:'2031-05'}"));
            Assert.False(noBranch.success);
            Assert.Equal(string.Format(Message.ArgNull, "branch_no"), noBranch.message);

            var badMonth = controller.LoadMonthlySalesSummeries(JObject.Parse("{monthDesc:'abc', branch_no:'ALL'}"));
            Assert.False(badMonth.success);
        }
    }
}
