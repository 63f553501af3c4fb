/*
 * Checks the supplier fund reports and the HKD pay flow report against shared rows that the static
 * constructor lays down once for the class. It first deletes the W81 branch rows and supplier W8S,
 * then inserts three branches, the supplier, seven account entries and three pay flow rows. Only
 * the till purchase test writes, through PosService into branch W813, whose sheets, stock and flow
 * the next run's deletes remove. Each test logs in as an operator of one branch, and the
 * controllers take their branch scope and the supplier masking from that login.
 */
using System.Linq;
using JalviNo.CalteNo.WebApi.Fim;
using JalviNo.CalteNo.WebApi.Rtm;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.WebApi
{
    /// <summary>
    /// 供应商资金：供应商 W8S 在门店 W811（看不到供应商）10月进货100（10-20到期）、预付80，
    /// 11月进货200（12-30到期）、退货20、付款50、预付冲抵30；门店 W812（看得到供应商）进货10。
    /// 港澳网上消费：W811 的三笔付款。
    /// </summary>
    [Collection("Site")]
    public class FimRtmReportTests
    {
        /// <summary>
        /// A static constructor runs once for the class, so the rows are built before the first
        /// test and not rebuilt between tests.
        /// </summary>
        static FimRtmReportTests()
        {
            Exec(@"DELETE FROM t_pm_supcust_account WHERE branch_no LIKE 'W81%'; DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'W81%';
                   DELETE FROM t_bd_supcust_info WHERE supcust_no = 'W8S'; DELETE FROM t_rm_payflow WHERE branch_no LIKE 'W81%';
                   DELETE FROM t_pm_sheet_detail WHERE sheet_no IN (SELECT sheet_no FROM t_pm_sheet_master WHERE branch_no = 'W813'); DELETE FROM t_pm_sheet_master WHERE branch_no = 'W813';
                   DELETE FROM t_im_branch_stock WHERE branch_no = 'W813'; DELETE FROM t_im_flow WHERE branch_no = 'W813'");
            Exec(@"INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type, is_sup_visible) VALUES ('W811', N'南店', '3', '0');
                   INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type, is_sup_visible) VALUES ('W812', N'北店', '3', '1');
                   INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type, is_sup_visible) VALUES ('W813', N'西店', '3', '1');
                   INSERT INTO t_bd_supcust_info (supcust_no, sup_name) VALUES ('W8S', N'乙供应商')");
            // pay_date goes in as a typed DateTime parameter so a missing due date can be stored
            // as DBNull.
            const string acc = "INSERT INTO t_pm_supcust_account (branch_no, supcust_no, sheet_no, trans_type, sheet_amt, oper_date, pay_date) VALUES (@b, 'W8S', @s, @t, @a, @d, @p)";
            foreach (var r in new[]
            {
                new object[] { "W811", "W8JH1", "JH", 100m, "2026-10-05", "2026-10-20" }, new object[] { "W811", "W8YF1", "YF", 80m, "2026-10-01", null },
                new object[] { "W811", "W8JH2", "JH", 200m, "2026-11-03", "2026-12-30" }, new object[] { "W811", "W8TH1", "TH", 20m, "2026-11-04", "2026-11-04" },
                new object[] { "W811", "W8FK1", "FK", 50m, "2026-11-10", null }, new object[] { "W811", "W8YK1", "YK", 30m, "2026-11-12", null },
                new object[] { "W812", "W8JH3", "JH", 10m, "2026-11-05", "2026-11-05" },
            })
            {
                Exec(acc, P("@b", r[0]), P("@s", r[1]), P("@t", r[2]), P("@a", r[3]), P("@d", System.DateTime.Parse((string)r[4])),
                    new System.Data.SqlClient.SqlParameter("@p", System.Data.SqlDbType.DateTime)
                    {
                        Value = r[5] == null ? (object)System.DBNull.Value : System.DateTime.Parse((string)r[5])
                    });
            }
            Exec(@"INSERT INTO t_rm_payflow (flow_no, branch_no, pay_way, card_id, sell_way, sale_amount, oper_date) VALUES ('W8P1', 'W811', 'HKD', 'C1', 'A', 100, '2026-11-01 10:00');
                   INSERT INTO t_rm_payflow (flow_no, branch_no, pay_way, card_id, sell_way, sale_amount, oper_date) VALUES ('W8P2', 'W811', 'HKD', '', 'B', 20, '2026-11-02 10:00');
                   INSERT INTO t_rm_payflow (flow_no, branch_no, pay_way, card_id, sell_way, sale_amount, oper_date) VALUES ('W8P3', 'W811', 'RMB', '', 'A', 50, '2026-11-03 10:00')");
        }

        private static JObject Args(string grid, string extra = "")
        {
            // Shared query arguments: the first page of 10, a grid flag and the November window.
            // extra is spliced in as text after a comma, and the prepayment detail uses it to pass
            // its own start_date.
            return JObject.Parse("{rows:10, page:1, gridFlag:'" + grid + "', start_date:'2026-11-01', end_date:'2026-11-30'" + extra + "}");
        }

        [Fact]
        public void HistoricalAccountCarriesTheOpeningBalanceAndHidesTheSupplierFromTheBranch()
        {
            ApiLogin.As("W8op1", "W811", "3");
            var result = new RptSupplierFundsQueryHistoricalAccountController().Query(Args("f1"));

            Assert.True(result.success, result.message);
            var row = result.rows.Single();
            // W811 has is_sup_visible '0', so the supplier name is masked; W812 has '1' and shows
            // it.
            Assert.Equal("****", row.sup_name);
            // Traced for November: opening 100 from the October purchase; 200 bought and 20
            // returned; 80 paid, from the 50 payment and the 30 prepayment offset. Closing is 100
            // + 200 − 20 − 80 = 200, and the October prepayment of 80 does not enter the opening.
            Assert.Equal(new[] { 100m, 200m, 20m, 80m, 200m }, new[] { row.begin_amt, row.jh_amt, row.th_amt, row.paid_amt, row.end_amt });

            ApiLogin.As("W8op2", "W812", "3");
            var visible = new RptSupplierFundsQueryHistoricalAccountController().Query(Args("f1")).rows.Single();
            Assert.Equal("乙供应商", visible.sup_name);
            // W812 sees only its own purchase of 10, so the login branch limits the rows.
            Assert.Equal(10m, visible.end_amt);
        }

        [Fact]
        public void APurchaseApprovedAtTheTillShowsInTheHistoricalAccount()
        {
            var details = new System.Data.DataTable("details");
            details.Columns.Add("item_no");
            details.Columns.Add("real_qnty", typeof(decimal));
            details.Columns.Add("item_price", typeof(decimal));
            // One line of 5 at 10 makes the purchase of 50 expected in the report.
            details.Rows.Add("W8I", 5m, 10m);
            var service = new PosService();
            string sheetNo = null;
            // SavePiSheet fills sheetNo through ref; it is also the assert message, so a failure
            // shows its value.
            Assert.True(service.SavePiSheet("1001", "W813", "W8S", "A", "W813", "", "", System.DateTime.Today, details, ref sheetNo), sheetNo);
            Assert.True(service.ApprovePiSheet(sheetNo, "1001", "W813", "", out string message), message);

            ApiLogin.As("W8op5", "W813", "3");
            var row = new RptSupplierFundsQueryHistoricalAccountController().Query(JObject.Parse("{rows:10, page:1, gridFlag:'f5'}")).rows.Single();
            // The approval carries the 50 into the supplier account of W813, where it shows as
            // both purchase and closing balance.
            Assert.Equal(new[] { 50m, 50m }, new[] { row.jh_amt, row.end_amt });
        }

        [Fact]
        public void MaturityAccountSplitsWhatIsDueByTheDueDate()
        {
            ApiLogin.As("W8op3", "W811", "3");
            var row = new RptSupplierFundsQueryMaturityAccountController().Query(Args("f2", ", due_date:'2026-11-30'")).rows.Single();
            // With due date 11-30, the 200 bought on 11-03 falls due on 12-30, so it is not due.
            // The payable 200 (100 + 200 − 20 − 80) leaves 0 due.
            Assert.Equal(new[] { 0m, 200m, 200m }, new[] { row.due_amt, row.not_due_amt, row.payable_amt });
        }

        [Fact]
        public void PrepaymentDetailAndSummaryFollowThePrepaidBalance()
        {
            ApiLogin.As("W8op4", "W811", "3");
            // From 10-01 the detail holds the 80 prepaid (W8YF1) and the 30 used (W8YK1); the
            // footer sums each column.
            var detail = new RptSupplierFundsQueryPrePaymentDetailController().Query(Args("f3", ", start_date:'2026-10-01'"));
            Assert.Equal(new[] { "W8YF1", "W8YK1" }, detail.rows.Select(r => r.sheet_no).ToArray());
            Assert.Equal(2, detail.total);
            Assert.Equal(80m, detail.footer.Single().add_amt);
            Assert.Equal(30m, detail.footer.Single().use_amt);

            var sum = new RptSupplierFundsQueryPrepaidAccountsSummaryController().Query(Args("f4")).rows.Single();
            // For November alone: opening 80 from October, nothing added, 30 used, closing 50.
            Assert.Equal(new[] { 80m, 0m, 30m, 50m }, new[] { sum.begin_amt, sum.add_amt, sum.use_amt, sum.end_amt });
        }

        [Fact]
        public void PayFlowHKListsThePaymentsOfTheWayWithReturnsNegative()
        {
            ApiLogin.As("W8op5", "W811", "3");
            // Only HKD rows are kept, so W8P3 (RMB) is left out. W8P2 with sell_way B counts as
            // −20, and the descending sort puts 100 before −20.
            var result = new RptPayFlowHKController().Query(Args("h1", ", pay_way:'HKD', sort:'pay_amount', order:'desc'"));

            Assert.Equal(new[] { "W8P1:100", "W8P2:-20" }, result.rows.Select(r => r.flow_no + ":" + r.pay_amount.ToString("0")).ToArray());
            // The footer nets the listed rows: 100 − 20 = 80.
            Assert.Equal(80m, result.footer.Single().pay_amount);
        }
    }
}
