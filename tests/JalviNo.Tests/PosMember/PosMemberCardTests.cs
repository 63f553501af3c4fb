/*
 * Exercises member operations of PosService, and of PosServiceBll where the test calls it
 * directly, against the shared database. The constructor clears M10-prefixed rows and seeds branch
 * M10B, stored-value card type M10T, and card M10C001 (number M10N001, password 123, 10 points,
 * balance 50, valid for a year). Balance is written through RMVipInfoBll.Encrypt and read back
 * through Decrypt, so every balance assertion starts from 50 and traces the arithmetic of one
 * test. Dispose clears the rows again and then calls SiteHarness.KeepConfig.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using JalviNo.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosMember
{
    /// <summary>
    /// The member pieces of PosService as a till calls them: member lookup, stored-value top-up, reverse and payment,
    /// recharge rules, card maintenance, the SMS verification code, points.
    /// </summary>
    [Collection("Site")]
    public class PosMemberCardTests : IDisposable
    {
        /// <summary>
        /// Every key, flow and sheet number here starts with M10, so the prefix deletes in Cleanup
        /// catch them.
        /// </summary>
        private const string Branch = "M10B";
        private const string Card = "M10C001";
        /// <summary>
        /// Begins with 1391010, the prefix Cleanup uses for SMS codes.
        /// </summary>
        private const string Mobile = "13910100001";

        public PosMemberCardTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES (@b, N'会员测试门店')", P("@b", Branch));
            Exec("INSERT INTO t_rm_vip_type (type_id, type_name, saving_flag) VALUES ('M10T', N'储值会员', '1')");
            // residual_amt holds the encrypted form of 50 rather than the number, and the end date
            // a year ahead keeps the card valid.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, vip_name, mobile, pass, acc_num, residual_amt, vip_end_date) " +
                "VALUES (@c, 'M10N001', 'M10T', '0', @b, N'会员甲', @m, '123', 10, @r, @end)", P("@c", Card), P("@b", Branch), P("@m", Mobile), P("@end", DateTime.Today.AddYears(1)),
                P("@r", new EVMETOR.ISHOP4.BLL.RMVipInfoBll().Encrypt("50")));
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            Exec("DELETE FROM t_rm_vip_savelist WHERE card_id LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_acclist WHERE card_id LIKE 'M10%'");
            Exec("DELETE FROM t_rm_payflow WHERE flow_no LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_info WHERE card_id LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_type WHERE type_id LIKE 'M10%'");
            Exec("DELETE FROM t_rm_vip_saveset WHERE branch_no LIKE 'M10%'");
            // Codes are removed by mobile prefix because t_sys_msg_code has no card column.
            Exec("DELETE FROM t_sys_msg_code WHERE mobile LIKE '1391010%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'M10%'");
        }

        /// <summary>
        /// Decrypts the stored balance with the same class the constructor used to encrypt it.
        /// </summary>
        private static decimal Balance()
        {
            return new EVMETOR.ISHOP4.BLL.RMVipInfoBll().Decrypt(Query("SELECT residual_amt FROM t_rm_vip_info WHERE card_id = @c", P("@c", Card)).Rows[0][0].ToString());
        }

        [Fact]
        public void EveryWebMethodOfPosServiceReflectsIntoOneServiceDescription()
        {
            // Reflecting the whole service type must succeed and yield one description whose first
            // port type lists these operations; the address argument only fills in the service
            // location.
            var reflector = new System.Web.Services.Description.ServiceDescriptionReflector();
            reflector.Reflect(typeof(PosService), "http://127.0.0.1/PosService.asmx");

            var operations = reflector.ServiceDescriptions[0].PortTypes[0].Operations.Cast<System.Web.Services.Description.Operation>().Select(o => o.Name).ToList();
            Assert.Contains("SavCardAddAmtByRMB1", operations);
            Assert.Contains("CheckVipExistByCardNo", operations);
            Assert.Contains("SendCodeMsg", operations);
        }

        [Fact]
        public void AMemberIsFoundByCardOrMobileAndAMissingOneIsNot()
        {
            var service = new PosService();

            // The lookup goes by card number (M10N001), not card id: 0 means found and valid, -1
            // means not found.
            Assert.Equal(0, service.CheckVipExistByCardNo("M10N001", false));
            Assert.Equal(-1, service.CheckVipExistByCardNo("M10XXXX", false));
            // A mobile lookup returns the card id; an unknown mobile returns an empty string.
            Assert.Equal(Card, service.GetVipIDByOther(Mobile, true));
            Assert.Equal(string.Empty, service.GetVipIDByOther("13910109999", true));
            Assert.Single(service.GetVipListByOther(Mobile, true).Rows);
            Assert.Single(service.GetSingleVipCard("M10N001", true, 1, "M10T", Branch).Rows);
            // The same card is not found when the query names another branch.
            Assert.Empty(service.GetSingleVipCard("M10N001", true, 1, "M10T", "M10OTHER").Rows);
            Assert.Single(service.GetListVipCard("会员", true, 0, "", Branch, true, "1").Rows);
            Assert.Empty(service.GetListVipCard("会员", true, 0, "", "M10OTHER", true, "1").Rows);
        }

        [Fact]
        public void AStoppedOrExpiredCardIsReportedSo()
        {
            var service = new PosService();
            // Card status '1' is reported as 2.
            Exec("UPDATE t_rm_vip_info SET card_status = '1' WHERE card_id = @c", P("@c", Card));
            Assert.Equal(2, service.CheckVipExistByOther(Mobile, false));

            // The status goes back to '0' but the end date is set to yesterday; the card is then
            // reported as 1, and looking it up by id yields nothing.
            Exec("UPDATE t_rm_vip_info SET card_status = '0', vip_end_date = @d WHERE card_id = @c", P("@d", DateTime.Today.AddDays(-1)), P("@c", Card));
            Assert.Equal(1, service.CheckVipExistByCardNo(Card, false));
            Assert.Equal(string.Empty, service.GetVipIDByOther(Card, false));
        }

        [Fact]
        public void ATopUpRaisesTheBalanceAndWritesItsFlows()
        {
            var service = new PosService();

            // Top-up of 100 with 5 as the fifth amount argument. Balance goes from 50 to 150 and
            // points from 10 to 15.
            bool ok = service.SavCardAddAmtByRMB1(Branch, "1001", "1", "M10S001", Card, "M10N001", 100m, 5m, "50", 100m, "RMB", "", "0", "0", "");

            Assert.True(ok);
            Assert.Equal(150m, Balance());
            Assert.Equal(150m, service.GetResidualAmtByVip("M10N001"));
            DataTable save = Query("SELECT oper_type, sav_amt, branch_no FROM t_rm_vip_savelist WHERE card_id = @c", P("@c", Card));
            // The save-list row is typed 'I' and records the 100 added.
            Assert.Equal("I", save.Rows[0]["oper_type"].ToString());
            Assert.Equal(100m, Convert.ToDecimal(save.Rows[0]["sav_amt"]));
            Assert.Equal(100m, Convert.ToDecimal(service.GetListPayFlow(Branch, "M10S001").Rows[0]["pay_amount"]));
            // CheckSavPay is given a '#'-separated list of pay ways; it matches only when RMB is
            // in that list.
            Assert.True(service.CheckSavPay("M10S001", "WX#RMB#", 100m));
            Assert.False(service.CheckSavPay("M10S001", "WX#", 100m));
            Assert.Equal(15m, Convert.ToDecimal(Query("SELECT acc_num FROM t_rm_vip_info WHERE card_id = @c", P("@c", Card)).Rows[0][0]));
        }

        [Fact]
        public void AnEncryptedTopUpRequestTopsTheCardUp()
        {
            // The request is a JSON object whose field names the encrypted top-up entry point
            // reads.
            string request = new JObject { ["storeNo"] = Branch, ["cashierNO"] = "1001", ["shiftNumber"] = "1", ["sheetNo"] = "M10S010", ["cardId"] = Card,
                ["cardNo"] = "M10N001", ["addAmt"] = 25m, ["payAmt"] = 25m, ["payType"] = "RMB" }.ToString();

            // The JSON is DES-encrypted before the call; the top-up of 25 takes the balance from
            // 50 to 75.
            Assert.True(new PosService().SavCardAddAmtSPay2(JalviNo.CalteNo.Common.PubClass.DESEncrypt(request, "YOUR_DES_SECRET_KEY"), ""));
            Assert.Equal(75m, Balance());
        }

        [Fact]
        public void AnEncryptedNewMemberIsCreatedOnceAndAGarbledOneRefused()
        {
            string member = JalviNo.CalteNo.Common.PubClass.DESEncrypt(new JObject { ["card_id"] = "M10C009", ["card_no"] = "M10N009", ["card_type"] = "M10T",
                ["branch_no"] = Branch, ["vip_name"] = "会员丙" }.ToString(), "YOUR_DES_KEY");
            var service = new PosService();

            // 0 when the member is created, 1 when the same card is sent again, and 4 when the
            // payload cannot be read because a prefix garbles it.
            Assert.Equal(0, service.SendVipInfo(member));
            Assert.Equal(1, service.SendVipInfo(member));
            Assert.Equal(4, service.SendVipInfo("M10" + member));
            Assert.Equal("会员丙", Query("SELECT vip_name FROM t_rm_vip_info WHERE card_id = 'M10C009'").Rows[0][0]);
        }

        [Fact]
        public void ATopUpOfAWrongCardNumberChangesNothing()
        {
            // Card number M10WRONG does not belong to card id M10C001, so nothing is posted and
            // the balance stays 50.
            Assert.False(new PosService().SavCardAddAmtByRMB1(Branch, "1001", "1", "M10S002", Card, "M10WRONG", 100m, 0m, "50", 100m, "RMB", "", "0", "0", ""));
            Assert.Equal(50m, Balance());
        }

        [Fact]
        public void AReverseTakesBackAToppedUpAmountOnce()
        {
            var service = new PosService();
            // Top-up of 30 under sheet M10S003 takes the balance to 80.
            service.SavCardAddAmtByRMB1(Branch, "1001", "1", "M10S003", Card, "M10N001", 30m, 0m, "50", 30m, "RMB", "", "0", "0", "");
            var bll = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();

            // Reverses sheet M10S003 and brings the balance back to 50.
            Assert.True(bll.SavCardInverseAmt(Branch, "1001", "1", "M10R003", Card, "M10N001", 30m, 0m, "80", 30m, "RMB", "", "", "", false, 0m, "M10S003", "", "", ""));
            Assert.Equal(50m, Balance());
            // The second reverse of M10S003 is refused, and so is a reverse of a sheet that never
            // existed; the balance stays 50.
            Assert.False(bll.SavCardInverseAmt(Branch, "1001", "1", "M10R004", Card, "M10N001", 30m, 0m, "50", 30m, "RMB", "", "", "", false, 0m, "M10S003", "", "", ""));
            Assert.False(bll.SavCardInverseAmt(Branch, "1001", "1", "M10R005", Card, "M10N001", 30m, 0m, "50", 30m, "RMB", "", "", "", false, 0m, "M10S999", "", "", ""));
            Assert.Equal(50m, Balance());
        }

        [Fact]
        public void AStoredValuePaymentTakesTheBalanceOrIsRefused()
        {
            var service = new PosService();
            string mess = string.Empty;

            // Pays 20 with the correct password; the return value is the balance left, 30.
            Assert.Equal(30m, service.SavCardPlusAmt(Branch, false, Card, "M10N001", "123", 20m, true, "M10F001", "1001", false, "", null, ref mess));
            Assert.Equal(30m, Balance());

            // 40 is more than the 30 left, so it returns -1 with an insufficient-balance message.
            Assert.Equal(-1m, service.SavCardPlusAmt(Branch, false, Card, "M10N001", "123", 40m, true, "M10F002", "1001", false, "", null, ref mess));
            Assert.Contains("余额不足", mess);
            // A wrong password returns -1 with this exact message.
            Assert.Equal(-1m, service.SavCardPlusAmt(Branch, false, Card, "M10N001", "999", 10m, true, "M10F003", "1001", false, "", null, ref mess));
            Assert.Equal("会员卡密码错误！", mess);
            // An unknown card returns -1 even without a password check.
            Assert.Equal(-1m, service.SavCardPlusAmt(Branch, false, "M10XXXX", "", "", 10m, false, "M10F004", "1001", false, "", null, ref mess));
            Assert.Equal(30m, Balance());
            // Only the successful payment wrote a flow, so M10F001 is still the last one.
            Assert.Equal("M10F001", service.LastFlowNoWithVipPLUSSale(Card));
        }

        [Fact]
        public void TillPaymentsTakeTheTenderedAmountFromTheBalanceOrAreRefused()
        {
            var service = new PosService();
            // The payment reads the tendered amounts from a pay_amt column.
            var tender = new DataTable("tend");
            tender.Columns.Add("pay_amt", typeof(decimal));
            tender.Rows.Add(15m);

            // 15 is tendered and taken: 50 - 15 = 35.
            Assert.True(service.SVPPay(Branch, "M10F010", "1001", "", Card, "M10N001", tender));
            Assert.Equal(35m, Balance());

            tender.Rows[0]["pay_amt"] = 40m;
            // 40 exceeds 35, so the payment is refused and the balance is unchanged.
            Assert.False(service.SVPPay(Branch, "M10F011", "1001", "", Card, "M10N001", tender));
            Assert.Equal(35m, Balance());
            // Asked for 10, the call returns 25, which is 35 less 10; the following request for 30
            // returns -1.
            Assert.Equal(25m, service.CheckSaveCardPayStatus(Branch, "M10F012", Card, "M10N001", 10m, 1m));
            Assert.Equal(-1m, service.CheckSaveCardPayStatus(Branch, "M10F013", Card, "M10N001", 30m, 1m));
            Assert.True(service.CheckVipPayStatus(Branch, "M10F012", Card, "M10N001", 10m, 25m));
        }

        [Fact]
        public void TheLoginsAutoRebatePutsDueRebatesOnTheEncryptedBalanceOnce()
        {
            // Two due rebates of 7.5 and 2.5, dated yesterday, are still open with com_flag '0'.
            Exec("INSERT INTO t_rm_vip_savelist (card_id, flow_no, oper_type, com_flag, ope_date, sav_amt, branch_no) VALUES (@c, 'M10R1', 'R', '0', @d, 7.5, @b), (@c, 'M10R2', 'R', '0', @d, 2.5, @b)",
                P("@c", Card), P("@d", DateTime.Now.AddDays(-1)), P("@b", Branch));

            new JalviNo.CalteNo.Application.Adm.LogInAppService().ValueCardAutoRebate("1001", Branch);
            new JalviNo.CalteNo.Application.Adm.LogInAppService().ValueCardAutoRebate("1001", Branch);

            // After two runs the balance is 60, which is 50 plus 10 once, so the second run added
            // nothing.
            Assert.Equal(60m, Balance());
        }

        [Fact]
        public void AReturnPutsThePaidAmountBackButNoMore()
        {
            var service = new PosService();
            string mess = string.Empty;
            // Pays 20 under flow M10F005, leaving 30.
            service.SavCardPlusAmt(Branch, false, Card, "M10N001", "", 20m, false, "M10F005", "1001", false, "", null, ref mess);

            // Returning 25 against a flow that paid 20 is refused with -1.
            Assert.Equal(-1m, service.SavCardAddAmt(Branch, false, Card, "M10N001", 25m, "M10F005", "1001", 1, false, "", null, ref mess));
            // Returning exactly 20 succeeds and reports the restored balance of 50.
            Assert.Equal(50m, service.SavCardAddAmt(Branch, false, Card, "M10N001", 20m, "M10F005", "1001", 1, false, "", null, ref mess));
            Assert.Equal(50m, Balance());
        }

        [Fact]
        public void ChangeGoesOntoTheCardAndASmallBalanceIsClearedOnlyFromTheAmountTheTillSaw()
        {
            var service = new PosService();

            // Puts 0.6 of change onto the card: 50 + 0.6 = 50.6.
            Assert.True(service.UpdateVipChangeAmt("RMB", Card, 0.6m));
            Assert.Equal(50.6m, Balance());

            // Clearing is refused when the amount the till saw (0.6) differs from the real
            // balance. With 50.6 it clears the 0.6 and leaves 50.
            Assert.False(service.CardSmallAmtByRMB(Branch, "1001", "M10N001", 0.6m, 0m, "清零"));
            Assert.True(service.CardSmallAmtByRMB(Branch, "1001", "M10N001", 50.6m, 50m, "清零"));
            Assert.Equal(50m, Balance());
            // The save list holds the +0.6 change and then the -0.6 clearing, in flow_id order.
            Assert.Equal(new[] { 0.6m, -0.6m }, Query("SELECT sav_amt FROM t_rm_vip_savelist WHERE card_id = @c ORDER BY flow_id", P("@c", Card)).Rows.Cast<DataRow>()
                .Select(r => Convert.ToDecimal(r[0])));
        }

        [Fact]
        public void TheRechargeRuleOfTheHighestReachedAmountApplies()
        {
            // Two rules for this branch and type, valid from yesterday to tomorrow: at 100, 10
            // money, 1 point and 0 count; at 500, 80 money, 5 points and 2 count.
            Exec("INSERT INTO t_rm_vip_saveset (branch_no, vip_type, save_amt, send_amt, send_acc, send_cnt, begin_date, end_date) VALUES (@b, 'M10T', 100, 10, 1, 0, @from, @to)",
                P("@b", Branch), P("@from", DateTime.Today.AddDays(-1)), P("@to", DateTime.Today.AddDays(1)));
            Exec("INSERT INTO t_rm_vip_saveset (branch_no, vip_type, save_amt, send_amt, send_acc, send_cnt, begin_date, end_date) VALUES (@b, 'M10T', 500, 80, 5, 2, @from, @to)",
                P("@b", Branch), P("@from", DateTime.Today.AddDays(-1)), P("@to", DateTime.Today.AddDays(1)));
            var service = new PosService();

            // 600 reaches both rules and the 500 rule wins (80); 300 reaches only the 100 rule
            // (10); 50 reaches none (0).
            Assert.Equal(80m, service.GetRechargeSentAmt(600m, Branch, "M10T"));
            Assert.Equal(10m, service.GetRechargeSentAmt(300m, Branch, "M10T"));
            Assert.Equal(0m, service.GetRechargeSentAmt(50m, Branch, "M10T"));
            // With 50 no rule is reached, and the result equals the 7 passed in.
            Assert.Equal(7m, service.GetRechargeSentAcc(50m, 7m, Branch, "M10T"));
            Assert.Equal(2m, service.GetRechargeSentCnt(600m, 0m, Branch, "M10T"));
            // No rule exists for another branch, so the result is null.
            Assert.Null(service.GetRechargeSet(600m, 0m, "M10OTHER", "M10T"));
            DataSet sent = service.GetRechargeSent(600m, "M10T", Branch, null);
            // The rules come back highest amount first, and the GetSpec table is empty.
            Assert.Equal(new[] { 500m, 100m }, sent.Tables["GetSaveSet"].Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["save_amt"])));
            Assert.Empty(sent.Tables["GetSpec"].Rows);
        }

        [Fact]
        public void ChangingTheCardSetsItsNumberBalanceAndPointsWithTheirFlows()
        {
            var service = new PosService();

            // Changes the card to number M10N002 with balance 70 and 4 points.
            Assert.True(service.UpdateVipInfo(Card, "M10N002", "M10T", 70m, 4m, Branch, "1001", "换卡", "M10U001"));

            Assert.Equal(0, service.CheckVipExistByCardNo("M10N002", false));
            Assert.Equal(-1, service.CheckVipExistByCardNo("M10N001", false));
            Assert.Equal(70m, Balance());
            // The save list records the difference 70 - 50 = 20.
            Assert.Equal(20m, Convert.ToDecimal(Query("SELECT sav_amt FROM t_rm_vip_savelist WHERE card_id = @c", P("@c", Card)).Rows[0][0]));
            // Points fall from 10 to 4, so the points flow is marked '-'.
            Assert.Equal("-", Query("SELECT db_flag FROM t_rm_vip_acclist WHERE card_id = @c", P("@c", Card)).Rows[0][0].ToString());
            // An unknown card id is refused.
            Assert.False(service.UpdateVipInfo("M10XXXX", "M10N003", "M10T", 0m, 0m, Branch, "1001", "", ""));
        }

        [Fact]
        public void AVerificationCodeGoesToTheSmsGatewayAndChecksOnce()
        {
            var service = new PosService();

            // An empty string means the code was sent.
            Assert.Equal(string.Empty, service.SendCodeMsg(Mobile));

            string code = Query("SELECT code FROM t_sys_msg_code WHERE mobile = @m", P("@m", Mobile)).Rows[0][0].ToString();
            using (var client = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                // Reads the messages the local SMS gateway recorded for this mobile; the last one
                // must carry the stored code.
                JArray sent = JArray.Parse(client.DownloadString("http://127.0.0.1:8091/sms/sent?mobile=" + Mobile));
                Assert.Contains(code, (string)sent.Last["content"]);
            }
            // Any code other than the real one serves as the wrong attempt.
            string wrong = code == "0000" ? "1111" : "0000";
            Assert.False(service.CheckCodeMsg(Mobile, wrong));
            Assert.True(service.CheckCodeMsg(Mobile, code));
            // A code that has been checked once does not pass again.
            Assert.False(service.CheckCodeMsg(Mobile, code));
        }

        [Fact]
        public void AnExpiredCodeIsRefused()
        {
            // A code sent 10 minutes ago is already refused.
            Exec("INSERT INTO t_sys_msg_code (mobile, code, send_date) VALUES (@m, '1234', @d)", P("@m", Mobile), P("@d", DateTime.Now.AddMinutes(-10)));
            Assert.False(new PosService().CheckCodeMsg(Mobile, "1234"));
        }

        [Fact]
        public void PointsAreAddedWithTheirFlow()
        {
            // The AddScore WebMethod decrypts its model with the code's own placeholder key (not a DES key), so a till's call
            // ends in its error path; the points job is driven through the PosServiceBll member it hands on to.
            var bll = new EVMETOR.ISHOP4.WEBSERVICE.PosServiceBll();
            var model = new EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_info { card_id = Card, branch_no = Branch, oper_id = "1001" };

            // AddScore reports 1 in Data. Points go from 10 to 35, and a '+' flow of 25 is
            // written.
            Assert.Equal(1, bll.AddScore(model, 25m).Data);

            Assert.Equal(35m, Convert.ToDecimal(Query("SELECT acc_num FROM t_rm_vip_info WHERE card_id = @c", P("@c", Card)).Rows[0][0]));
            Assert.Equal(25m, Convert.ToDecimal(Query("SELECT acc_num FROM t_rm_vip_acclist WHERE card_id = @c AND db_flag = '+'", P("@c", Card)).Rows[0][0]));
        }
    }
}
