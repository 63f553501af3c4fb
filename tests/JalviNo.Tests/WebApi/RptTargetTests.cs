/*
 * Checks the daily target reports for cashiers and salesmen at W611, whose figures come from a
 * totals snapshot that CreateReportSum builds and Query then reads. Each test makes the snapshot
 * with the same arguments it later queries with. The static constructor seeds targets and three
 * sale lines for yesterday and today, and Args spans exactly those two days.
 */
using System;
using System.Linq;
using JalviNo.CalteNo.WebApi.Rpt;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.WebApi
{
    /// <summary>
    /// 每日目标：门店 W611 的收银员 W6K、营业员 W6N 今天和昨天各有目标，实销来自销售流水。
    /// 这两个报表没有自己的合计，走基类的汇总快照。
    /// </summary>
    // The login context is the process's own outside a web request: these run one at a time with the site's tests.
    [Collection("Site")]
    public class RptTargetTests
    {
        /// <summary>
        /// Captured once so that the seed and every request agree on the day, even if the run
        /// crosses midnight.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;

        static RptTargetTests()
        {
            Exec(@"DELETE FROM t_rm_saleflow WHERE branch_no = 'W611'; DELETE FROM t_rm_oper_target WHERE branch_no = 'W611';
                   DELETE FROM t_rm_saleman_target WHERE branch_no = 'W611'; DELETE FROM t_sys_operator WHERE oper_id = 'W6K'");
            Exec("INSERT INTO t_sys_operator (oper_id, oper_name) VALUES ('W6K', N'收银甲')");
            Exec("INSERT INTO t_rm_oper_target (branch_no, oper_id, target_date, target_amt) VALUES ('W611', 'W6K', @d, 100)", P("@d", Today.AddDays(-1)));
            Exec("INSERT INTO t_rm_oper_target (branch_no, oper_id, target_date, target_amt) VALUES ('W611', 'W6K', @d, 200)", P("@d", Today));
            Exec("INSERT INTO t_rm_saleman_target (branch_no, sale_id, target_date, target_amt) VALUES ('W611', 'W6N', @d, 40)", P("@d", Today));
            // Yesterday nets 80 − 10 = 70 against a target of 100. Today has 50 against the
            // cashier's 200 and the salesman's 40, and the one-minute offset keeps that sale
            // inside today.
            Sale("W6T1", 80, "A", Today.AddDays(-1).AddHours(10));
            Sale("W6T2", 10, "B", Today.AddDays(-1).AddHours(11));
            Sale("W6T3", 50, "A", Today.AddMinutes(1));
        }

        private static void Sale(string flow, decimal money, string way, DateTime date)
        {
            Exec(@"INSERT INTO t_rm_saleflow (flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_id, sale_man, oper_date)
                   VALUES (@f, 'W611', 'W61', 1, @m, @w, 'W6K', 'W6N', @d)", P("@f", flow), P("@m", money), P("@w", way), P("@d", date));
        }

        private static JObject Args(string grid)
        {
            return JObject.Parse("{rows:10, page:1, gridFlag:'" + grid + "', start_date:'" + Today.AddDays(-1).ToString("yyyy-MM-dd") + "', end_date:'" + Today.ToString("yyyy-MM-dd") + "'}");
        }

        [Fact]
        public void OperDayComparesEachTargetWithTheCashiersRealSalesAndTheTotalRate()
        {
            ApiLogin.As("W6tg1", "W611", "3");
            var controller = new RptTargetOperDayController();
            // The snapshot is made on one controller and read through a new one, so it outlives
            // the controller instance.
            Assert.True(controller.CreateReportSum(Args("t1")).success);

            var result = new RptTargetOperDayController().Query(Args("t1"));

            Assert.True(result.success, result.message);
            Assert.Equal(2, result.total);
            // Rows run oldest first; yesterday's rate is 70 / 100 = 0.7.
            var yesterday = result.rows[0];
            Assert.Equal("收银甲", yesterday.person_name);
            Assert.Equal(70m, yesterday.real_amt);
            Assert.Equal(0.7m, yesterday.complete_rate);
            // Footer targets are 100 + 200 = 300 and sales are 70 + 50 = 120, so the rate is 120 /
            // 300 = 0.4. That rate comes from the totals, not from averaging the row rates, which
            // would give 0.475.
            var footer = result.footer.Single();
            Assert.Equal(300m, footer.target_amt);
            Assert.Equal(120m, footer.real_amt);
            Assert.Equal(0.4m, footer.complete_rate);
        }

        [Fact]
        public void PagesKeepToTheSnapshotUntilTheTotalsAreMadeAgain()
        {
            ApiLogin.As("W6tg2", "W611", "3");
            // The salesman has a target only today, so the report has a single row even though
            // yesterday's sales also name W6N.
            Assert.True(new RptTargetSellManDayController().CreateReportSum(Args("t2")).success);
            // a sale made after the totals were made
            System.Threading.Thread.Sleep(20);
            // The pauses keep this sale's time apart from the snapshots on either side of it.
            Sale("W6T4", 5, "A", DateTime.Now);
            System.Threading.Thread.Sleep(20);
            try
            {
                // Until the snapshot is remade, both the row and the footer keep 50; after it,
                // both show 50 + 5 = 55.
                var before = new RptTargetSellManDayController().Query(Args("t2"));
                Assert.Equal(50m, before.rows.Single().real_amt);
                Assert.Equal(50m, before.footer.Single().real_amt);

                Assert.True(new RptTargetSellManDayController().CreateReportSum(Args("t2")).success);
                var after = new RptTargetSellManDayController().Query(Args("t2"));
                Assert.Equal(55m, after.rows.Single().real_amt);
                Assert.Equal(55m, after.footer.Single().real_amt);
            }
            finally
            {
                // Removing the extra sale keeps the seeded sums intact for the other test in the
                // class, which may run later.
                Exec("DELETE FROM t_rm_saleflow WHERE flow_no = 'W6T4'");
            }
        }
    }
}
