/*
 * Runs the count-card flows of PosService and PosServiceBll against the shared database for card
 * J11C1 of branch J11B, which the constructor creates. SoldAndApproved is the usual start. It adds
 * a plan for a service number, opens a sheet for the card and approves it with a payment. Consume
 * then uses counts from that sheet and returns the service's message through out. Tests check the
 * counts and amounts left on the sheet, the payment and consumption rows, and the sheet's
 * approve_flag. Every row carries a J11 or JCJ11 prefix (sheet numbers are JC plus the branch), so
 * Cleanup can remove them all before and after each test.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.WEBSERVICE.Model;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosJiCi
{
    /// <summary>
    /// Count cards as the till drives them through PosService (VipWebService piece): plan, sheet, approval,
    /// consumption with its use-times limit, return and exchange; count-card packages and their upgrade and return.
    /// </summary>
    [Collection("Site")]
    public class PosJiCiTests : IDisposable
    {
        private const string Branch = "J11B";
        private const string Card = "J11C1";

        public PosJiCiTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
            // The mobile number matters later: the batch approval test finds this card by it.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_status, vip_name, mobile, branch_no) VALUES (@c, @c, '0', N'计次会员', '13911000011', @b)", P("@c", Card), P("@b", Branch));
        }

        public void Dispose()
        {
            Cleanup();
        }

        private static void Cleanup()
        {
            Exec("DELETE FROM t_rm_vip_stored WHERE card_id LIKE 'J11%'");
            Exec("DELETE FROM t_rm_vip_stored_item WHERE sheet_no LIKE 'JCJ11%'");
            Exec("DELETE FROM t_rm_vip_stored_saleflow WHERE card_id LIKE 'J11%'");
            Exec("DELETE FROM t_rm_vip_stored_package WHERE card_id LIKE 'J11%'");
            Exec("DELETE FROM t_rm_vip_storedinfo WHERE server_no LIKE 'J11%'");
            Exec("DELETE FROM t_rm_vip_jici_plan WHERE plan_no LIKE 'J11%'");
            Exec("DELETE FROM t_rm_vip_packageinfo WHERE package_no LIKE 'J11%'");
            Exec("DELETE FROM t_rm_vip_package_detail WHERE package_no LIKE 'J11%'");
            Exec("DELETE FROM t_rm_payflow WHERE card_id LIKE 'J11%'");
            Exec("DELETE FROM t_sys_operator_log WHERE trans_no LIKE 'JCJ11%'");
            Exec("DELETE FROM t_rm_vip_info WHERE card_id LIKE 'J11%'");
        }

        private static string SoldAndApproved(PosService service, string serverNo, int count, int limitPerDay)
        {
            // AddJiCiPlan answers 1 when the plan is added. A limit of 0 lets the tests consume
            // several times in one day, as the first test does.
            Assert.Equal(1, service.AddJiCiPlan(new t_rm_vip_storedinfo { server_no = serverNo, server_name = "护理" + serverNo, store_count = count, store_amt = 100m, limit_use_times = limitPerDay }));
            // The service makes the sheet number itself, and it begins with JC and the branch
            // number.
            string sheetNo = service.AddJiCiSheet(new t_rm_vip_stored { card_id = Card, server_no = serverNo, branch_no = Branch, oper_id = "1001" });
            Assert.StartsWith("JC" + Branch, sheetNo);
            // Each service number gets its own payment flow number, so payments of different
            // sheets in one test stay apart.
            Assert.Equal(1, service.ApproveJiCiSheetWithPay(sheetNo, "1001", "J11F-" + serverNo, "", "", "", "RMB"));
            return sheetNo;
        }

        private static bool Consume(PosService service, string sheetNo, int count, out string msg)
        {
            // Every consumption uses the same flow_no J11X, and repeated uses with it are
            // accepted, as the first test shows.
            var flow = new t_rm_vip_stored_saleflow { sheet_no = sheetNo, consume_count = count, branch_no = Branch, oper_id = "1001", flow_no = "J11X" };
            return service.JiCiConsume(flow, "", new t_rm_vip_stored { sheet_no = sheetNo }, out msg);
        }

        [Fact]
        public void ACountCardIsSoldApprovedAndConsumedDownToItsCountThenRefused()
        {
            var service = new PosService();
            string sheetNo = SoldAndApproved(service, "J11S1", 3, 0);

            t_rm_vip_stored sheet = service.GetJiCiSheetInfo(sheetNo);
            Assert.Equal("1", sheet.approve_flag);
            Assert.Equal(3m, sheet.remain_count);
            // The sheet's store_amt of 100 is paid in full, booked with sell_way J.
            Assert.Equal(100m, Convert.ToDecimal(Query("SELECT SUM(pay_amount) FROM t_rm_payflow WHERE card_id = @c AND sell_way = 'J'", P("@c", Card)).Rows[0][0]));
            // A sheet already approved is not approved again, so the plain approval answers 0.
            Assert.Equal(0, service.ApproveJiCiSheet(sheetNo, "1001", "J11F2", "", "", ""));

            for (int use = 0; use < 3; use++)
            {
                Assert.True(Consume(service, sheetNo, 1, out string ok), ok);
            }
            // A fourth use is refused once remain_count is 0, and the message names the remaining
            // count.
            Assert.False(Consume(service, sheetNo, 1, out string msg));
            Assert.Contains("剩余次数", msg);

            sheet = service.GetJiCiSheetInfo(sheetNo);
            // 100 over 3 uses: 33.33 each, and the last use takes what is left.
            Assert.Equal(0m, sheet.remain_count);
            Assert.Equal(0m, sheet.remain_amt);
            // Each accepted use leaves one consumption row for the card and service.
            Assert.Equal(3, service.GetJiCiConsumeList(Card, "J11S1", Branch).Rows.Count);
            // The limit check answers with a JSON result whose Success is false once nothing is
            // left.
            Assert.Contains("\"Success\":false", service.ValidateJiCiConsumeLimitUseTimes(sheetNo, "J11S1", 1));
        }

        [Fact]
        public void ThePlansUseTimesLimitRefusesASecondUseTheSameDay()
        {
            var service = new PosService();
            string sheetNo = SoldAndApproved(service, "J11S2", 5, 1);

            Assert.True(Consume(service, sheetNo, 1, out string msg), msg);
            Assert.False(Consume(service, sheetNo, 1, out msg));
            // A limit of 1 allows one use a day. The refusal names the daily limit of 1, and the
            // count stays at 4 of 5.
            Assert.Contains("每日限用次数1", msg);
            Assert.Equal(4m, service.GetJiCiSheetInfo(sheetNo).remain_count);
        }

        [Fact]
        public void AnExpiredSheetIsNeitherOfferedNorConsumed()
        {
            var service = new PosService();
            string sheetNo = SoldAndApproved(service, "J11SA", 2, 0);
            Assert.Single(service.GetJiciSheetList2JiCiConsume(Card, false, Branch).Rows);
            // Setting valid_date to yesterday expires the sheet, which drops it from the
            // consumable list and makes consumption fail.
            Exec("UPDATE t_rm_vip_stored SET valid_date = @d WHERE sheet_no = @s", P("@d", DateTime.Today.AddDays(-1)), P("@s", sheetNo));

            Assert.Empty(service.GetJiciSheetList2JiCiConsume(Card, false, Branch).Rows);
            Assert.False(Consume(service, sheetNo, 1, out string msg));
            Assert.Contains("已过期", msg);
        }

        [Fact]
        public void AnUnapprovedSheetIsNotConsumedUntilBatchApprovedAndOnlyItCanBeDeleted()
        {
            var service = new PosService();
            Assert.Equal(1, service.AddJiCiPlan(new t_rm_vip_storedinfo { server_no = "J11S3", store_count = 2, store_amt = 100m }));
            // A second plan with the same server_no is not added, so the answer is 0.
            Assert.Equal(0, service.AddJiCiPlan(new t_rm_vip_storedinfo { server_no = "J11S3", store_count = 2, store_amt = 100m }));
            // A sheet for a service with no plan gets no number and comes back null.
            Assert.Null(service.AddJiCiSheet(new t_rm_vip_stored { card_id = Card, server_no = "J11NONE", branch_no = Branch }));
            string sheetNo = service.AddJiCiSheet(new t_rm_vip_stored { card_id = Card, server_no = "J11S3", branch_no = Branch });

            Assert.False(Consume(service, sheetNo, 1, out string msg));
            Assert.Contains("未审核", msg);
            // Batch approval with a service number the sheet isn't for approves nothing.
            Assert.Equal(0, service.UpJiCiApprovedSheet(sheetNo, "", Card, "", "J11S4"));
            // The comma list may hold unknown sheet numbers. Here the card is found by mobile and
            // only the real sheet is approved.
            Assert.Equal(1, service.UpJiCiApprovedSheet(sheetNo + ",JCJ11NONE", "", "", "13911000011", "J11S3"));
            Assert.True(Consume(service, sheetNo, 1, out msg), msg);

            string other = service.AddJiCiSheet(new t_rm_vip_stored { card_id = Card, server_no = "J11S3", branch_no = Branch });
            // An unapproved sheet can be deleted, but the approved one below cannot and answers 0.
            Assert.Equal(1, service.DelJiCiSheet(other));

            string approved = SoldAndApproved(service, "J11S4", 2, 0);
            Assert.Equal(0, service.DelJiCiSheet(approved));
        }

        [Fact]
        public void ThePlansOfAServiceShowTheCountsLeftOnTheCard()
        {
            var service = new PosService();
            SoldAndApproved(service, "J11S9", 3, 0);
            Exec("INSERT INTO t_rm_vip_jici_plan (plan_no, server_no, service_id, plan_name, plan_count, plan_price, branch_no) VALUES ('J11JP1', 'J11S9', '', N'三次', 3, 300, ''), " +
                 "('J11JP2', 'J11S9', '', N'别店', 3, 300, 'J11Z')");

            // Only one row comes back: the all-branch plan J11JP1. J11JP2 belongs to branch J11Z.
            Assert.Single(service.GetJiCiPlanList3("J11S9", "", Branch).Rows);
            DataTable withCard = service.GetJiCiPlanList4(Card, "J11S9", "", Branch);
            // The fourth form adds the card's remaining count for the service: the 3 bought above.
            Assert.Equal(3m, Convert.ToDecimal(withCard.Rows[0]["remain_count"]));
        }

        [Fact]
        public void AReturnRefundsTheRemainingAmountAndClosesTheSheet()
        {
            var service = new PosService();
            string sheetNo = SoldAndApproved(service, "J11S5", 3, 0);
            Assert.True(Consume(service, sheetNo, 1, out string msg), msg);

            var ret = new t_rm_vip_stored_saleflow { sheet_no = sheetNo, branch_no = Branch, oper_id = "1001" };
            // A return refunds what is left: 100 less the 33.33 used is booked as -66.67 under the
            // return flow. A second return of the same sheet is refused.
            Assert.True(service.JiCiRetOrder(ret, "J11R1", "1001", "", "RMB"));
            Assert.False(service.JiCiRetOrder(ret, "J11R2", "1001", "", "RMB"));

            t_rm_vip_stored sheet = service.GetJiCiSheetInfo(sheetNo);
            // approve_flag 3 marks the returned sheet, which now has no counts left.
            Assert.Equal("3", sheet.approve_flag);
            Assert.Equal(0m, sheet.remain_count);
            Assert.Equal(-66.67m, Convert.ToDecimal(Query("SELECT pay_amount FROM t_rm_payflow WHERE flow_no = 'J11R1'").Rows[0][0]));
        }

        [Fact]
        public void AnExchangeMovesTheRemainingCountsToANewApprovedSheet()
        {
            var service = new PosService();
            string sheetNo = SoldAndApproved(service, "J11S6", 4, 0);
            Assert.Equal(1, service.AddJiCiPlan(new t_rm_vip_storedinfo { server_no = "J11S7", store_count = 2, store_amt = 500m }));
            var pay = new DataTable("pay");
            pay.Columns.Add("pay_way");
            pay.Columns.Add("pay_amount", typeof(decimal));
            // The extra payment for the exchange, given as a table of pay ways and amounts.
            pay.Rows.Add("RMB", 200m);

            Assert.Equal(1, service.GetJiCiForExchange(Branch, Card, true).Rows.Count);
            var stored = new t_rm_vip_stored { server_no = "J11S7", oper_id = "1001" };
            // The exchange empties the old sheet and writes the new sheet's number into
            // stored.sheet_no. That sheet is approved, holds the new plan's 2 counts and belongs
            // to the same card.
            Assert.True(service.JiCiExchange(Branch, new t_rm_vip_stored_saleflow { sheet_no = sheetNo, flow_no = "J11E1", oper_id = "1001" }, stored, pay));

            Assert.Equal(0m, service.GetJiCiSheetInfo(sheetNo).remain_count);
            t_rm_vip_stored fresh = service.GetJiCiSheetInfo(stored.sheet_no);
            Assert.Equal(new object[] { "1", 2m, Card }, new object[] { fresh.approve_flag, fresh.remain_count, fresh.card_id });
            // A second exchange from the emptied sheet is refused.
            Assert.False(service.JiCiExchange(Branch, new t_rm_vip_stored_saleflow { sheet_no = sheetNo, flow_no = "J11E2" }, new t_rm_vip_stored { server_no = "J11S7" }, null));
        }

        [Fact]
        public void APackageIsApprovedUpgradedAndReturned()
        {
            var service = new PosService();
            var bll = new PosServiceBll();
            Assert.Equal(1, service.AddJiCiPlan(new t_rm_vip_storedinfo { server_no = "J11P1", store_count = 1, store_amt = 1m }));
            Exec("INSERT INTO t_rm_vip_packageinfo (package_no, package_name, approve_flag, package_amt) VALUES ('J11K1', N'小套卡', '1', 600), ('J11K2', N'大套卡', '1', 1000)");
            Exec("INSERT INTO t_rm_vip_package_detail (package_no, server_no, store_count, item_amount) VALUES ('J11K1', 'J11P1', 6, 600), ('J11K2', 'J11P1', 10, 1000)");

            string sheetNo = service.AddJiCiPackageSheet(new t_rm_vip_stored_package { package_no = "J11K1", card_id = Card, branch_no = Branch, oper_id = "1001" });
            // Package approval creates a count sheet for the package's service, and its one row
            // shows the 6 counts of J11K1.
            Assert.Equal(1, bll.ApproveJiCiPackageSheet(new ApproveJiCiPackageSheetRequest { sheetNo = sheetNo, operId = "1001", flowNo = "J11K-F1", payWay = "RMB" }));
            DataTable plans = service.GetJiciPackagePlanList(sheetNo, false, Branch);
            Assert.Equal(6m, Convert.ToDecimal(plans.Rows[0]["remain_count"]));
            Assert.True(Consume(service, plans.Rows[0]["sheet_no"].ToString(), 2, out string msg), msg);

            // Too little paid for the bigger package: refused; paid in full: the new counts less the two used.
            Assert.False(bll.JiCiPackageUpgrade(new JiCiPackageUpgradeRequest { sheetNo = sheetNo, newPackageNo = "J11K2", payAmt = 100m, flowNo = "J11K-F2", branchNo = Branch }));
            Assert.True(bll.JiCiPackageUpgrade(new JiCiPackageUpgradeRequest { sheetNo = sheetNo, newPackageNo = "J11K2", payAmt = 400m, payWay = "RMB", flowNo = "J11K-F2", branchNo = Branch }));
            plans = service.GetJiciPackagePlanList(sheetNo, false, Branch);
            Assert.Single(plans.Rows);
            // The upgrade replaces the plan rows: still one row, with J11K2's 10 counts less the 2
            // used, which gives 8.
            Assert.Equal(8m, Convert.ToDecimal(plans.Rows[0]["remain_count"]));

            var ret = new JiCiPackageRetOrderDTO { sheet_no = sheetNo, branch_no = Branch, oper_id = "1001", pay_way = "RMB" };
            ret.ret_amt = 5000m;
            // A refund of 5000 is refused. The refund of 800 is accepted, after which the package
            // has no plans and its master row has approve_flag 3.
            Assert.False(service.JiCiPackageRetOrder(ret, "J11K-R1", ""));
            ret.ret_amt = 800m;
            Assert.True(service.JiCiPackageRetOrder(ret, "J11K-R1", ""));
            Assert.Empty(service.GetJiciPackagePlanList(sheetNo, false, Branch).Rows);
            Assert.Equal("3", service.GetJiCiPackageRetOrderDetailBySheetNo(sheetNo).Tables["Master"].Rows[0]["approve_flag"].ToString());
        }

        [Fact]
        public void PlusIsBoughtOnACardAndRefunded()
        {
            var service = new PosService();
            // A plus certificate sheet with no card yet, and a second card J11C2 to try buying the
            // same certificate.
            Exec("INSERT INTO t_rm_vip_stored (sheet_no, server_no, card_id) VALUES ('J11PL1', 'J11S8', '')");
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_status) VALUES ('J11C2', 'J11C2', '0')");
            var pay = new DataTable("pay");
            pay.Columns.Add("pay_way");
            pay.Columns.Add("pay_amount", typeof(decimal));
            pay.Rows.Add("RMB", 99m);

            // Validating a certificate not yet bought returns its server_no.
            Assert.Equal("J11S8", service.PlusCertValidate("J11PL1", Card));
            Assert.True(service.BuyVipPlus(Card, "J11PL1", "J11PF1", Branch, "1001", "", pay, "J", ""));
            // Once the certificate is bought on J11C1, it can't be bought for another card, and
            // validating it for that card answers with N and a tab.
            Assert.False(service.BuyVipPlus("J11C2", "J11PL1", "J11PF2", Branch, "1001", "", pay, "J", ""));
            Assert.StartsWith("N\t", service.PlusCertValidate("J11PL1", "J11C2"));
            // The sheet number is passed already wrapped in single quotes, and no payment table is
            // given.
            Assert.True(service.RefundVipPlus(Card, "J11PF3", "'J11PL1'", Branch, "1001", "", null));
        }
    }
}
