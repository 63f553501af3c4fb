/*
 * Exercises the member-facing calls of PosService and PosServiceBll against the database, seeding
 * each case with Exec and reading results back through the service or through Query. Every row a
 * test writes carries an M10 prefix in its key, so one Cleanup can remove them all with LIKE
 * filters. Cleanup runs both before a test, to clear rows left by an aborted run, and in Dispose.
 * The constructor always creates card M10C101 at branch M10F with an encrypted zero balance, and
 * most tests use that card as their customer. Belonging to the Site collection keeps these tests
 * from running in parallel with the other tests of that collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVMETOR.ISHOP4.MODEL.Vip;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosMember
{
    /// <summary>
    /// The member pieces of PosService as a till calls them: gift certificates, deposits taken out, customer orders,
    /// identity binding, member history and recharge debts.
    /// </summary>
    [Collection("Site")]
    public class PosMemberFlowTests : IDisposable
    {
        /// <summary>
        /// The branch and card keys start with M10 so that Cleanup's LIKE 'M10%' filters catch
        /// every row tied to them.
        /// </summary>
        private const string Branch = "M10F";
        private const string Card = "M10C101";

        /// <summary>
        /// xUnit builds a new instance for each test, so this seeding runs before every test.
        /// Cleanup runs first so that leftovers from a failed run cannot collide with the insert.
        /// </summary>
        public PosMemberFlowTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
            // residual_amt is stored encrypted, so the zero balance is written through
            // RMVipInfoBll.Encrypt rather than as a plain number.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_status, branch_no, vip_name, mobile, residual_amt) VALUES (@c, 'M10N101', '0', @b, N'会员乙', '13910100101', @r)",
                P("@c", Card), P("@b", Branch), P("@r", new EVMETOR.ISHOP4.BLL.RMVipInfoBll().Encrypt("0")));
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        /// <summary>
        /// Deletes every row the tests may leave, matching the M10 prefix on each table's own key
        /// column.
        /// </summary>
        private static void Cleanup()
        {
            Exec("DELETE FROM t_rm_gift_cert WHERE cert_no LIKE 'M10%'");
            Exec("DELETE FROM t_rm_tend_vip_info WHERE card_id LIKE 'M10%'");
            Exec("DELETE FROM t_rm_tend_vip_flow WHERE card_id LIKE 'M10%'");
            Exec("DELETE FROM t_rm_cus_order WHERE flow_no LIKE 'M10%'");
            Exec("DELETE FROM t_rm_payflow WHERE flow_no LIKE 'M10%'");
            Exec("DELETE FROM t_rm_saleflow WHERE flow_no LIKE 'M10%'");
            Exec("DELETE FROM t_vip_recpay_debt WHERE sheet_no LIKE 'M10%'");
            Exec("DELETE FROM t_vip_recpay_master WHERE sheet_no LIKE 'M10%'");
            Exec("DELETE FROM t_vip_recpay_detail WHERE sheet_no LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_info_spec_mombaby WHERE card_id LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_setup WHERE branch_no LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_savelist WHERE card_id LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_stored WHERE card_id LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_stored_package WHERE sheet_no LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_packageinfo WHERE package_no LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_package_detail WHERE package_no LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_packageplan_master WHERE package_planno LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_packageplan_detail WHERE package_planno LIKE 'M10%'");
            Exec("DELETE FROM t_rm_cert_info WHERE cert_code LIKE 'M10%'");
            // Message bodies are found only through their branch links, so this must run before
            // the next statement deletes those links. Otherwise the subquery would match nothing
            // and the bodies would stay.
            Exec("DELETE FROM t_sys_mailmsg_info WHERE msg_id IN (SELECT msg_id FROM t_sys_mailmsg_branch WHERE branch_no LIKE 'M10%')");
            Exec("DELETE FROM t_sys_mailmsg_branch WHERE branch_no LIKE 'M10%'");
            // The member row goes last, after the tables that key their rows by its card_id.
            Exec("DELETE FROM t_rm_vip_info WHERE card_id LIKE 'M10%'");
        }

        /// <summary>
        /// Seeds one gift certificate for the test member: code M10Q, type L, amount 20, valid from
        /// ten days ago until end. The tests treat status "0" as usable and "1" as used.
        /// </summary>
        private static void Cert(string no, string status, DateTime end)
        {
            Exec("INSERT INTO t_rm_gift_cert (cert_no, card_id, cert_code, gift_type, cert_amt, begin_date, end_date, cert_status) VALUES (@no, @c, 'M10Q', 'L', 20, @begin, @end, @s)",
                P("@no", no), P("@c", Card), P("@begin", DateTime.Today.AddDays(-10)), P("@end", end), P("@s", status));
        }

        [Fact]
        public void AGiftCertificateIsUsedOnceAndRolledBack()
        {
            // An unused certificate worth 20, valid for ten more days.
            Cert("M10G1", "0", DateTime.Today.AddDays(10));
            var service = new PosService();

            Assert.Equal(20m, service.GetGiftInfo("M10G1").cert_amt);
            // Using it under sale flow M10S1 sets its status to "1". GetGiftInfo then returns
            // null, while GetAllGiftInfo still finds it and GetFlowNo maps it back to the sale.
            Assert.True(service.UpdateGiftInfo(Branch, "M10S1", "1001", "M10G1", true, Card));
            Assert.Null(service.GetGiftInfo("M10G1"));
            Assert.Equal("1", service.GetAllGiftInfo("M10G1").cert_status);
            Assert.Equal("M10S1", service.GetFlowNo("M10G1", false));
            // A second use under another flow is refused, so one certificate cannot pay twice.
            Assert.False(service.UpdateGiftInfo(Branch, "M10S2", "1001", "M10G1", true, Card));

            // Rolling back sale M10S1 frees the certificate again, and GetGiftInfo finds it once
            // more.
            Assert.True(service.UpdateGiftInfoRoball("M10S1", "M10G1"));
            Assert.NotNull(service.GetGiftInfo("M10G1"));
        }

        [Fact]
        public void AnExpiredOrMissingCertificateIsNotOfferedAndSeveralAreUsedAllOrNone()
        {
            // M10G2 expired yesterday, M10G3 is usable and M10G4 is already used.
            Cert("M10G2", "0", DateTime.Today.AddDays(-1));
            Cert("M10G3", "0", DateTime.Today.AddDays(10));
            Cert("M10G4", "1", DateTime.Today.AddDays(10));
            var bll = new PosServiceBll();

            // The Bll variant returns an object carrying a Message, so an expired certificate and
            // a missing one get different texts instead of a bare null.
            Assert.Contains("有效期", bll.GetGiftInfo("M10G2").Message);
            Assert.Contains("不存在", bll.GetGiftInfo("M10G9").Message);
            // The list is comma separated. Because M10G4 is used the whole call fails and M10G3
            // keeps status "0"; M10G3 on its own then succeeds.
            Assert.False(new PosService().UpdateGiftCert(Branch, "M10S3", "1001", "M10G3,M10G4", Card));
            Assert.Equal("0", bll.GetAllGiftInfo("M10G3").cert_status);
            Assert.True(new PosService().UpdateGiftCert(Branch, "M10S3", "1001", "M10G3", Card));
            Assert.Equal("1", bll.GetAllGiftInfo("M10G3").cert_status);
        }

        [Fact]
        public void CouponsGivenWithARechargeStayWithinTheLimitAMemberMayHold()
        {
            // Coupon type M10Q allows each member at most 3, and the Cert call below means the
            // member already holds 1.
            Exec("INSERT INTO t_rm_cert_info (cert_code, cert_name, limit_num) VALUES ('M10Q', N'充值券', 3)");
            Cert("M10G5", "0", DateTime.Today.AddDays(10));
            var service = new PosService();

            // With 1 held and a limit of 3, the request with 1 and 2 passes and returns an empty
            // string. The request with 2 and 2 returns the limit message naming 3 and 1. An
            // unknown code gets its own message.
            Assert.Equal(string.Empty, service.ResidualGiftValidate(Card, "M10Q", 1, 2));
            Assert.Equal("券[M10Q]每人限领3张，会员已领1张！", service.ResidualGiftValidate(Card, "M10Q", 2, 2));
            Assert.Equal("券[M10QX]不存在！", service.ResidualGiftValidate(Card, "M10QX", 1, 1));
        }

        [Fact]
        public void ATillSeesTheUnreadMessagesOfItsBranch()
        {
            // msg_id is assigned by the database, so it is read back with MAX over this test's
            // subject.
            Exec("INSERT INTO t_sys_mailmsg_info (oper_id, msg_from, msg_subject, msg_detail, oper_date) VALUES ('', '1001', N'M10通知', N'盘点', GETDATE())");
            object id = Query("SELECT MAX(msg_id) FROM t_sys_mailmsg_info WHERE msg_subject = N'M10通知'").Rows[0][0];
            // The same message is linked to M10F unread ("0") and to M10G already read ("1").
            Exec("INSERT INTO t_sys_mailmsg_branch (msg_id, branch_no, read_flag) VALUES (@id, @b, '0'), (@id, 'M10G', '1')", P("@id", id), P("@b", Branch));
            var service = new PosService();

            // M10F sees exactly one unread message with or without an operator id, while M10G,
            // whose copy is read, sees none.
            Assert.True(service.CheckNewMailMsg(Branch, "1002"));
            Assert.Equal(1, service.NewCheckNewMailMsg(Branch, ""));
            Assert.Equal("M10通知", service.GetMailMsgInfo(Branch, "").Rows[0]["msg_subject"].ToString());
            Assert.False(service.CheckNewMailMsg("M10G", ""));
        }

        [Fact]
        public void DepositedGoodsAreTakenOutOnlyWhileEnoughAreLeft()
        {
            // The member has 3 of M10I1 and 1 of M10I2 on deposit at M10F.
            Exec("INSERT INTO t_rm_tend_vip_info (card_id, item_no, item_qty, tend_amt, branch_no) VALUES (@c, 'M10I1', 3, 30, @b), (@c, 'M10I2', 1, 10, @b)", P("@c", Card), P("@b", Branch));
            var service = new PosService();
            // Take-out lines hold an item_no and a decimal item_qty; at first they ask for 2 of
            // each item.
            var take = new DataTable("t");
            take.Columns.Add("item_no");
            take.Columns.Add("item_qty", typeof(decimal));
            take.Rows.Add("M10I1", 2m);
            take.Rows.Add("M10I2", 2m);

            // Asking for 2 of M10I2 while only 1 is left fails the whole take-out. M10I1 still
            // holds 3, so no line is applied on its own.
            Assert.False(service.ReturnTend(Branch, "M10T1", "1001", "", Card, "M10N101", take));
            Assert.Equal(3m, Convert.ToDecimal(Query("SELECT item_qty FROM t_rm_tend_vip_info WHERE card_id = @c AND item_no = 'M10I1'", P("@c", Card)).Rows[0][0]));

            // With only the M10I1 line left, 3 - 2 leaves 1 and M10I2 stays at 1. Exactly one flow
            // row records the take-out.
            take.Rows.RemoveAt(1);
            Assert.True(service.ReturnTend(Branch, "M10T1", "1001", "", Card, "M10N101", take));
            Assert.Equal(new[] { 1m, 1m }, service.GetSaleTendItem(Card).Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["item_qty"])));
            Assert.Single(Query("SELECT * FROM t_rm_tend_vip_flow WHERE card_id = @c", P("@c", Card)).Rows);
        }

        [Fact]
        public void ACustomerOrderTakesADepositAndIsCancelledOnceWithItsPaymentWay()
        {
            // The order and the payment are passed as DataSets whose first table uses these column
            // names. The order is 2 of M10I1 for 200, with a deposit of 50 paid by WX.
            var service = new PosService();
            var order = new DataSet();
            DataTable lines = order.Tables.Add("order");
            foreach (string c in new[] { "flow_no", "branch_no", "card_id", "item_no", "oper_id" }) lines.Columns.Add(c);
            lines.Columns.Add("order_qty", typeof(decimal));
            lines.Columns.Add("order_amt", typeof(decimal));
            lines.Rows.Add("M10K1", Branch, Card, "M10I1", "1001", 2m, 200m);
            var pay = new DataSet();
            DataTable payLines = pay.Tables.Add("pay");
            foreach (string c in new[] { "flow_no", "pay_way", "branch_no", "oper_id" }) payLines.Columns.Add(c);
            payLines.Columns.Add("pay_amount", typeof(decimal));
            payLines.Rows.Add("M10K1", "WX", Branch, "1001", 50m);

            Assert.True(service.SavePosCusOrder(order));
            Assert.True(service.SavePosCusAmt(pay));
            // paid_amt on the order reflects the saved deposit of 50.
            Assert.Equal(50m, Convert.ToDecimal(service.GetPosCusOrder("M10K1", Branch).Rows[0]["paid_amt"]));

            string payWay = string.Empty;
            // Cancelling under return flow M10K2 hands back, through ref, the way the deposit was
            // paid. It records the refund as a payment of -50 on M10K2.
            Assert.True(service.ReturnPosCusOrderWithPayWay("M10K2", "M10K1", Branch, "1001", "1", "", 50m, ref payWay, "", ""));
            Assert.Equal("WX", payWay);
            Assert.Equal(-50m, Convert.ToDecimal(service.GetListPayFlow(Branch, "M10K2").Rows[0]["pay_amount"]));
            // Once the order is cancelled, neither a second cancel under M10K3 nor UpdateCusOrder
            // on the original order succeeds.
            Assert.False(service.ReturnPosCusOrder("M10K3", "M10K1", Branch, "1001", "1", "", 50m, ""));
            Assert.False(service.UpdateCusOrder("M10K4", "M10K1", DateTime.Today));
        }

        [Fact]
        public void AnOpenidBoundToACardFindsIt()
        {
            var service = new PosService();

            // Binds an openid and a user id to the card; every lookup below then leads back to the
            // card.
            Assert.True(service.AddVipOpenid(Card, "M10OPENID"));
            Assert.True(service.AddVipUserid(Card, "M10ALI"));

            Assert.Equal(Card, service.GetVipCardIdByOpenId("M10OPENID"));
            Assert.Equal("M10OPENID", service.GetOpenidOfNull(Card));
            Assert.Equal("M10ALI", service.GetZfbIdOfNull(Card));
            // An unknown openid yields an empty string rather than null, and binding to a card
            // that does not exist fails.
            Assert.Equal(string.Empty, service.GetVipCardIdByOpenId("M10NONE"));
            // The user id bound above also finds the card through GetSingleAllVipCardOnlyFaceId;
            // card_id is trimmed before the comparison.
            Assert.Equal(Card, service.GetSingleAllVipCardOnlyFaceId("M10ALI", false, 0, "", Branch, false).Rows[0]["card_id"].ToString().Trim());
            Assert.False(service.AddVipOpenid("M10XXXX", "M10OPENID2"));
        }

        [Fact]
        public void TheMembersHistoryListsItsSalesByDateAndItem()
        {
            // Two sales: M10H1 five days ago with one line, and M10H2 today with two lines. M10I1
            // appears in both, sold at 10 and then at 12.
            Exec("INSERT INTO t_rm_saleflow (flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, card_id, oper_date) VALUES " +
                "('M10H1', @b, 'M10I1', 1, 10, 'A', @c, @d1), ('M10H2', @b, 'M10I2', 2, 40, 'A', @c, @d2), ('M10H2', @b, 'M10I1', 1, 12, 'A', @c, @d2)",
                P("@b", Branch), P("@c", Card), P("@d1", DateTime.Today.AddDays(-5)), P("@d2", DateTime.Today));
            var service = new PosService();
            string today = DateTime.Today.ToString("yyyy-MM-dd");

            // The range of today returns only the two lines of M10H2. A seven-day range filtered
            // to M10I1 returns its line in each sale, which is also two.
            Assert.Equal(2, service.GetVipBillFlow(Card, false, Branch, today, today, "", false).Rows.Count);
            Assert.Equal(2, service.GetVipBillFlow(Card, false, Branch, DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd"), today, "M10I1", false).Rows.Count);
            Assert.Equal(2, service.GetVipLastFlow(Card).Rows.Count);
            // M10I1 leads the usual goods. Its last price is 12, from today's sale, not 10 from
            // the older one.
            Assert.Equal("M10I1", service.GetVipUsualGoods(Card).Rows[0]["item_no"].ToString().Trim());
            Assert.Equal(12m, service.GetLastVipPrice("M10I1", Card));
            // With no current flow given, GetHistoryFlowNo returns the newest flow, M10H2. Given
            // M10H2 it returns the one before, M10H1. The mobile variant finds M10H2 through the
            // member's mobile number.
            Assert.Equal("M10H2", service.GetHistoryFlowNo(true, Branch, "", ""));
            Assert.Equal("M10H1", service.GetHistoryFlowNo(true, Branch, "", "M10H2"));
            Assert.Equal("M10H2", service.GetHistoryFlowNoOrMobile(true, Branch, "", "", "13910100101"));
        }

        [Fact]
        public void SettlingARechargeDebtPaysItOff()
        {
            // An open debt of 100 on sheet M10D1 with nothing paid yet.
            Exec("INSERT INTO t_vip_recpay_debt (sheet_no, card_id, branch_no, debt_amt, paid_amt, oper_date) VALUES ('M10D1', @c, @b, 100, 0, GETDATE())", P("@c", Card), P("@b", Branch));
            var service = new PosService();
            Assert.True(service.ExistsRecPayDebt("M10D1"));
            Assert.Single(service.GetRecPayFlow(Branch, Card).Rows);
            var pay = new DataTable("pay");
            pay.Columns.Add("pay_way");
            pay.Columns.Add("pay_amount", typeof(decimal));
            pay.Rows.Add("RMB", 100m);

            // Settlement sheet M10D2 pays the full 100 against voucher M10D1 in RMB. Afterwards
            // the debt no longer exists, the card has no open debt rows, and the payment shows as
            // 100 on M10D2.
            Assert.True(service.DoVipSettleAccounts(new t_vip_recpay_master { sheet_no = "M10D2", branch_no = Branch, card_id = Card, pay_amt = 100m, oper_id = "1001" },
                new List<t_vip_recpay_detail> { new t_vip_recpay_detail { voucher_no = "M10D1", sheet_amt = 100m, pay_amt = 100m } }, pay));

            Assert.False(service.ExistsRecPayDebt("M10D1"));
            Assert.Empty(service.GetRecPayFlow(Branch, Card).Rows);
            Assert.Equal(100m, Convert.ToDecimal(service.GetListPayFlow(Branch, "M10D2").Rows[0]["pay_amount"]));
        }

        [Fact]
        public void MemberDataIsKeptUpToDate()
        {
            // A sale that has no card_id yet.
            Exec("INSERT INTO t_rm_saleflow (flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_date) VALUES ('M10H3', @b, 'M10I1', 1, 10, 'A', GETDATE())", P("@b", Branch));
            var service = new PosService();

            // Flow numbers are passed already quoted as SQL literals. The call attaches the sale
            // to the card and stores the new mobile, which then finds the card.
            Assert.True(service.UpdateVipMobile("'M10H3'", "13910100102", Card));
            Assert.Equal(Card, Query("SELECT card_id FROM t_rm_saleflow WHERE flow_no = 'M10H3'").Rows[0][0].ToString().Trim());
            Assert.Equal(Card, service.GetVipIDByOther("13910100102", false));

            string err = string.Empty;
            // Two child records, one with a birthday and one with only a due date. Both come back,
            // compared after sorting by name, and err stays empty.
            bool saved = new PosServiceBll().SaveMombabyListSpecInfo(Card, new List<t_rm_vip_info_spec_mombaby>
            {
                new t_rm_vip_info_spec_mombaby { BabyName = "M10宝宝", BabySex = "1", BabyBirthday = new DateTime(2025, 5, 1) },
                new t_rm_vip_info_spec_mombaby { BabyName = "M10二宝", DueDate = new DateTime(2027, 1, 1) }
            }, ref err);
            Assert.Equal(string.Empty, err);
            Assert.True(saved);
            Assert.Equal(new[] { "M10二宝", "M10宝宝" }, service.GetMombabySpecInfoList(Card).Select(m => m.BabyName).OrderBy(n => n));

            // Setting the branch default twice leaves the second value, M10U, in the row read back
            // for M10F.
            Assert.True(service.SetVipDefaultInBranch(new t_rm_vip_setup { branch_no = Branch, card_type = "M10T", oper_id = "1001" }));
            Assert.True(service.SetVipDefaultInBranch(new t_rm_vip_setup { branch_no = Branch, card_type = "M10U", oper_id = "1001" }));
            Assert.Equal("M10U", Query("SELECT card_type FROM t_rm_vip_setup WHERE branch_no = @b", P("@b", Branch)).Rows[0][0].ToString().Trim());
            // getZJMCode turns the given text into the letter code HYK.
            Assert.Equal("HYK", service.getZJMCode("会员卡"));
        }

        [Fact]
        public void ACouponBagGivenWithARechargeIsChecked()
        {
            var service = new PosService();

            // The checks run in a fixed order. A quantity of 0 is refused before the bag is looked
            // up, and a missing card is reported even though the bag is also missing.
            Assert.Equal("赠送券包的数量须大于0！", service.CertBagValidate(Card, "M10BAG", 0, 1));
            Assert.Equal("券包[M10BAG]不存在或已停用！", service.CertBagValidate(Card, "M10BAG", 1, 1));
            Assert.Equal("会员卡[M10XXXX]不存在！", service.CertBagValidate("M10XXXX", "M10BAG", 1, 1));
        }

        [Fact]
        public void TheDaysRechargesAreSummedForTheBranch()
        {
            var service = new PosService();
            // Two RMB recharges, of 40 and of 60, for the member today.
            service.SavCardAddAmtByRMB1(Branch, "1001", "1", "M10S5", Card, "M10N101", 40m, 0m, "0", 40m, "RMB", "", "0", "0", "");
            service.SavCardAddAmtByRMB1(Branch, "1001", "1", "M10S6", Card, "M10N101", 60m, 0m, "40", 60m, "RMB", "", "0", "0", "");

            // Summed for today at M10F: 40 + 60 = 100, over 2 recharges.
            DataTable sums = service.GetSavAmt(Branch, DateTime.Today, DateTime.Today);

            Assert.Equal(100m, Convert.ToDecimal(sums.Rows[0]["sav_amt"]));
            Assert.Equal(2, Convert.ToInt32(sums.Rows[0]["sav_count"]));
        }

        [Fact]
        public void APackageSheetIsEditedUntilApprovedThenBoughtAndPricedInATransferPlan()
        {
            // Package M10PK1 costs 300 and holds 5 uses of service M10SV, and transfer plan M10TF1
            // prices 3 uses of the same service at 120. Sheet M10P1 sells M10PK1 to the member at
            // 280 and is not yet approved ("0").
            Exec("INSERT INTO t_rm_vip_packageinfo (package_no, approve_flag, package_name, package_amt, valid_days) VALUES ('M10PK1', '1', N'护理套卡', 300, 30), ('M10PK2', '1', N'大套卡', 500, 30)");
            Exec("INSERT INTO t_rm_vip_package_detail (package_no, server_no, store_count, item_amount) VALUES ('M10PK1', 'M10SV', 5, 300)");
            Exec("INSERT INTO t_rm_vip_packageplan_master (package_planno, approve_flag, plan_name) VALUES ('M10TF1', '1', N'转让方案')");
            Exec("INSERT INTO t_rm_vip_packageplan_detail (package_planno, server_no, store_count, item_amount) VALUES ('M10TF1', 'M10SV', 3, 120)");
            Exec("INSERT INTO t_rm_vip_stored_package (sheet_no, package_no, card_id, branch_no, sheet_amt, approve_flag, oper_id, oper_date) VALUES ('M10P1', 'M10PK1', @c, @b, 280, '0', '1001', GETDATE())",
                P("@c", Card), P("@b", Branch));
            var service = new PosService();

            // While the sheet is unapproved it can be edited, here to 300, and it is not yet
            // listed as bought. Approval returns 1 and makes the sheet appear with the edited 300.
            Assert.Equal(1, service.UpdateJiCiPackageSheet(new EVMETOR.ISHOP4.WEBSERVICE.Model.t_rm_vip_stored_package { sheet_no = "M10P1", package_no = "M10PK1", card_id = Card, branch_no = Branch, sheet_amt = 300m, oper_id = "1001" }));
            Assert.Empty(service.GetJiCiPackageBought(Branch, Card).Rows);
            Assert.Equal(1, service.ApproveJiCiPackageSheet(new ApproveJiCiPackageSheetRequest { sheetNo = "M10P1", operId = "1001", flowNo = "M10P1F", payWay = "RMB" }));

            Assert.Equal(300m, Convert.ToDecimal(service.GetJiCiPackageBought(Branch, Card).Rows[0]["sheet_amt"]));
            // After approval, deleting or editing the sheet returns 0.
            Assert.Equal(0, service.DelJiCiPackageSheet("M10P1"));
            Assert.Equal(0, service.UpdateJiCiPackageSheet(new EVMETOR.ISHOP4.WEBSERVICE.Model.t_rm_vip_stored_package { sheet_no = "M10P1", package_no = "M10PK2", card_id = Card, branch_no = Branch }));
            // Only M10-prefixed packages are compared, so other rows in the shared table do not
            // matter; M10PK2 is offered as an upgrade from sheet M10P1.
            Assert.Equal(new[] { "M10PK2" }, service.GetJiCiPackageUpgradable(Branch, "M10P1", 0m).Tables["Packages"].Rows.Cast<DataRow>()
                .Select(r => r["package_no"].ToString().Trim()).Where(n => n.StartsWith("M10")));
            Assert.Equal(5m, Convert.ToDecimal(service.GetJiCiPackageItems("M10PK1", "").Rows[0]["store_count"]));
            // The sheet's detail is priced at 120 from the transfer plan, not 300 from the package
            // detail, and GetJiCiPackageDetailBy with plan M10TF1 gives the same 120.
            DataTable plan = service.GetJiCiPackageDetailBySheetNo("M10P1", "").Tables["Details"];
            Assert.Equal(120m, Convert.ToDecimal(plan.Rows[0]["item_amount"]));
            Assert.Equal(120m, Convert.ToDecimal(service.GetJiCiPackageDetailBy("M10TF1", plan.Rows[0]["sheet_no"].ToString(), "").Tables["Details"].Rows[0]["item_amount"]));
            Assert.Contains(service.GetJiCiPackageTFPlanList(Branch).Tables["Plans"].Rows.Cast<DataRow>(), r => r["package_planno"].ToString().Trim() == "M10TF1");
        }
    }
}
