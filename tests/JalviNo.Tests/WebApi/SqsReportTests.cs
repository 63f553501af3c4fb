/*
 * Checks the old ledger reports, which read through the old_account_conn system setting, against
 * store W911's sale, payment and stock flow seeded by the static constructor. The reports cover
 * item sales, payment flow, member sales, stock flow and the daily stock sum, along with the
 * pickers that turn codes into names. One test blanks the setting to check the refusal and
 * restores it in a finally block, because the others need it.
 */
using System.Linq;
using JalviNo.CalteNo.WebApi.SQS;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.WebApi
{
    /// <summary>
    /// 旧账薄报表：旧账薄配置（db/ 的种子）指向本库；门店 W911 的销售、付款、库存流水。
    /// </summary>
    [Collection("Site")]
    public class SqsReportTests
    {
        /// <summary>
        /// The exact message that both the report query and the branch picker return when the old
        /// ledger setting is empty.
        /// </summary>
        private const string NotConfigured = "请在旧账薄--旧账薄配置 中完成配置再做查询";

        static SqsReportTests()
        {
            // Clears every W911 and W9-prefixed row first so that reruns start from the same data.
            Exec(@"DELETE FROM t_rm_saleflow WHERE branch_no = 'W911'; DELETE FROM t_rm_payflow WHERE branch_no = 'W911'; DELETE FROM t_im_flow WHERE branch_no = 'W911';
                   DELETE FROM t_bd_branch_info WHERE branch_no = 'W911'; DELETE FROM t_bd_item_info WHERE item_no LIKE 'W9%'; DELETE FROM t_bd_item_cls WHERE item_clsno LIKE 'W9%';
                   DELETE FROM t_bd_payment_info WHERE pay_way LIKE 'W9%'; DELETE FROM t_rm_vip_info WHERE card_id = 'W9C'");
            // W9A01 is a child of W9A, so filtering on W9A reaches both items. W9F3 with sell_way
            // B is a return of W91 on the member card: payflow records it as a positive 3, and the
            // stock flow as RA with db_no '+'.
            Exec(@"INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type) VALUES ('W911', N'旧店', '3');
                   INSERT INTO t_bd_item_cls (item_clsno, item_clsname, cls_parent) VALUES ('W9A', N'食品', '');
                   INSERT INTO t_bd_item_cls (item_clsno, item_clsname, cls_parent) VALUES ('W9A01', N'饼干', 'W9A');
                   INSERT INTO t_bd_item_info (item_no, item_name, item_clsno) VALUES ('W91', N'苏打饼', 'W9A01');
                   INSERT INTO t_bd_item_info (item_no, item_name, item_clsno) VALUES ('W92', N'夹心饼', 'W9A01');
                   INSERT INTO t_bd_payment_info (pay_way, pay_name) VALUES ('W9R', N'旧现金');
                   INSERT INTO t_rm_vip_info (card_id, card_no, vip_name) VALUES ('W9C', 'W9C', N'老会员');
                   INSERT INTO t_rm_saleflow (flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_id, card_id, oper_date) VALUES ('W9F1', 'W911', 'W91', 3, 9, 'A', '1001', 'W9C', '2025-06-01 10:00');
                   INSERT INTO t_rm_saleflow (flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_id, card_id, oper_date) VALUES ('W9F2', 'W911', 'W92', 2, 8, 'A', '1001', '', '2025-06-02 10:00');
                   INSERT INTO t_rm_saleflow (flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_id, card_id, oper_date) VALUES ('W9F3', 'W911', 'W91', 1, 3, 'B', '1001', 'W9C', '2025-06-03 10:00');
                   INSERT INTO t_rm_payflow (flow_no, branch_no, oper_id, pay_way, sell_way, sale_amount, oper_date) VALUES ('W9F1', 'W911', '1001', 'W9R', 'A', 9, '2025-06-01 10:00');
                   INSERT INTO t_rm_payflow (flow_no, branch_no, oper_id, pay_way, sell_way, sale_amount, oper_date) VALUES ('W9F3', 'W911', '1001', 'W9R', 'B', 3, '2025-06-03 10:00');
                   INSERT INTO t_im_flow (branch_no, item_no, sheet_no, trans_no, db_no, qnty, amount, oper_date) VALUES ('W911', 'W91', 'W9PI1', 'PI', '+', 10, 20, '2025-06-01 08:00');
                   INSERT INTO t_im_flow (branch_no, item_no, sheet_no, trans_no, db_no, qnty, amount, oper_date) VALUES ('W911', 'W91', 'W9F1', 'SA', '-', 3, 6, '2025-06-01 10:00');
                   INSERT INTO t_im_flow (branch_no, item_no, sheet_no, trans_no, db_no, qnty, amount, oper_date) VALUES ('W911', 'W91', 'W9F3', 'RA', '+', 1, 2, '2025-06-03 10:00')");
        }

        /// <summary>
        /// extra is pasted before the closing brace and must begin with a comma.
        /// </summary>
        private static JObject Args(string grid, string extra = "")
        {
            return JObject.Parse("{rows:10, page:1, gridFlag:'" + grid + "', start_date:'2025-06-01', end_date:'2025-06-30'" + extra + "}");
        }

        [Fact]
        public void WithoutTheOldLedgerSetUpQueriesAndPickersAskForIt()
        {
            ApiLogin.As("W9op1", "W911", "3");
            // The current value is read first so that the finally block can put back exactly what
            // was there.
            object seeded = Query("SELECT sys_var_value FROM t_sys_system WHERE sys_var_id = 'old_account_conn'").Rows[0][0];
            Exec("UPDATE t_sys_system SET sys_var_value = '' WHERE sys_var_id = 'old_account_conn'");
            try
            {
                var query = new RptItemSaleQueryController().Query(Args("q1"));
                Assert.False(query.success);
                Assert.Equal(NotConfigured, query.message);
                Assert.Equal(NotConfigured, new RptPayFlowQueryController().QueryBranches(new JObject()).message);
            }
            finally
            {
                Exec("UPDATE t_sys_system SET sys_var_value = @v WHERE sys_var_id = 'old_account_conn'", P("@v", seeded));
            }
        }

        [Fact]
        public void ItemSaleSumsTheOldLedgerPerItemAndItsPickersResolveCodes()
        {
            ApiLogin.As("W9op2", "W911", "3");
            var controller = new RptItemSaleQueryController();

            // Sales are netted per item: W91 sold 3 and took back 1 for 9 − 3 = 6, and W92 sold 2
            // for 8. The footer adds 6 + 8 = 14.
            var result = controller.Query(Args("q2", ", item_clsno:'W9A'"));
            Assert.True(result.success, result.message);
            Assert.Equal(new[] { "W91:2:6", "W92:2:8" }, result.rows.Select(r => r.item_no + ":" + r.sale_qnty.ToString("0") + ":" + r.sale_amt.ToString("0")).ToArray());
            Assert.Equal(14m, result.footer.Single().sale_amt);

            // The class picker lists the children of the given parent, and the name lookup
            // resolves a class code. An unknown operator comes back with count 0 and a message
            // naming the code.
            Assert.Equal(new[] { "W9A01" }, controller.QueryItemClsParents(JObject.Parse("{pid:'W9A'}")).nodes.Select(n => n.id).ToArray());
            Assert.Equal("饼干", controller.QueryClsnoById(JObject.Parse("{id:'W9A01'}")).data.name);
            var missing = controller.QueryOperById(JObject.Parse("{id:'W9none'}"));
            Assert.Equal(0, missing.count);
            Assert.Equal("操作员【W9none】不存在或已被停用！", missing.message);
        }

        [Fact]
        public void EachOldLedgerBranchPickerAnswersThroughTheRoutes()
        {
            ApiLogin.As("W9op5", "W911", "3");
            foreach (string report in new[] { "RptItemSaleQuery", "RptPayFlowQuery", "RptVipSaleQuery", "RptImflowQuery", "RptJxcDaySumQuery" })
            {
                // Each report's QueryBranches is reached through ApiRoutes by its route name, and
                // the query text matches exactly one branch, the seeded store.
                JObject answer = ApiRoutes.Post(report + "/QueryBranches", "{query:'W911'}");
                Assert.True((bool)answer["success"], report + ": " + answer["message"]);
                Assert.Equal("旧店", (string)answer["rows"].Single()["name"]);
            }
        }

        [Fact]
        public void PayFlowAndVipSaleReadTheOldLedgersPaymentsAndMembers()
        {
            ApiLogin.As("W9op3", "W911", "3");

            var pay = new RptPayFlowQueryController().Query(Args("q3", ", pay_way:'W9R'"));
            // Payments keep their order, and the return's stored 3 comes back as −3 because of its
            // sell_way.
            Assert.Equal(new[] { "旧现金:9", "旧现金:-3" }, pay.rows.Select(r => r.pay_name + ":" + r.pay_amount.ToString("0")).ToArray());
            Assert.Equal("旧现金", new RptPayFlowQueryController().QueryPayWayById(JObject.Parse("{id:'W9R'}")).data.name);

            // Only card W9C has member sales. It shows one bill, because the return is not counted
            // as a bill, and 9 − 3 = 6; W9F2 has no card and is left out.
            var vip = new RptVipSaleQueryController().Query(Args("q4")).rows.Single();
            Assert.Equal("老会员", vip.vip_name);
            Assert.Equal(1, vip.bill_count);
            Assert.Equal(6m, vip.sale_amt);
        }

        [Fact]
        public void StockFlowAndDaySumFollowTheMovements()
        {
            ApiLogin.As("W9op4", "W911", "3");

            var flow = new RptImflowQueryController().Query(Args("q5", ", item_no:'W91'"));
            // db_no '+' lines go to in_qnty and '-' lines to out_qnty. So the purchase shows 10
            // in, the sale 3 out and the return 1 in.
            Assert.Equal(new[] { "PI:10:0", "SA:0:3", "RA:1:0" }, flow.rows.Select(r => r.trans_no + ":" + r.in_qnty.ToString("0") + ":" + r.out_qnty.ToString("0")).ToArray());

            var days = new RptJxcDaySumQueryController().Query(Args("q6"));
            // Daily net quantity is 10 − 3 = 7 on the first day and 1 on the third. Days with no
            // movement are absent, and the footer sums the days to 8.
            Assert.Equal(new[] { "2025-06-01:7", "2025-06-03:1" }, days.rows.Select(r => r.oper_date + ":" + r.net_qnty.ToString("0")).ToArray());
            Assert.Equal(8m, days.footer.Single().net_qnty);
        }
    }
}
