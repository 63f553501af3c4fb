/*
 * Checks queue calling and queued stored-value payments through the POS API. The constructor
 * cleans the branch's queue rows and Q15 payments, then adds member Q15C001 with an encrypted
 * balance of 50 that the payment test draws on. Dispose cleans the same rows again. The queue test
 * tracks one ticket's flow_id through taking, calling and requeueing, and it reads the wait count
 * after each step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.Application.Core;
using JalviNo.eShop.PosModel;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosApi2
{
    /// <summary>
    /// POSController.QueueCalling through api/POS: queue calling, and the queued stored-value payment with its check.
    /// </summary>
    [Collection("Site")]
    public class QueueAndSavPayApiTests : IDisposable
    {
        private const string Branch = "Q15B";
        private const string Card = "Q15C001";

        public QueueAndSavPayApiTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
            // The balance is stored encrypted, so the test seeds 50 through the same Encrypt the
            // service reads with. The card is valid for a year from today.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_status, branch_no, vip_name, residual_amt, vip_end_date) VALUES (@c, 'Q15N001', '0', @b, N'Q15会员', @r, @end)",
                P("@c", Card), P("@b", Branch), P("@end", DateTime.Today.AddYears(1)), P("@r", new EVMETOR.ISHOP4.BLL.RMVipInfoBll().Encrypt("50")));
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            Exec("DELETE FROM t_qu_queue WHERE branch_no = @b", P("@b", Branch));
            Exec("DELETE FROM t_qu_info WHERE branch_no = @b", P("@b", Branch));
            Exec("DELETE FROM t_rm_vip_savpay_temp WHERE flow_no LIKE 'Q15%'");
            Exec("DELETE FROM t_rm_vip_savelist WHERE card_id = @c", P("@c", Card));
            Exec("DELETE FROM t_rm_vip_info WHERE card_id = @c", P("@c", Card));
        }

        [Fact]
        public void AQueueNumberIsTakenCalledAndRequeued()
        {
            // Sets up server S1 with queue prefix A for the branch, and one row is saved.
            Assert.Equal(1, PosApi.PosApi.Post<int>("SaveQuInfo?branch_no=" + Branch, new List<t_qu_info> { new t_qu_info { server_no = "S1", server_name = "Q15台", queue_prefix = "A" } }));

            // Numbers are the prefix plus three digits, taken in turn for each server: A001, then
            // A002.
            Assert.Equal("A001", PosApi.PosApi.Post<string>("InsertQueue?sheet_no=Q15S1&branch_no=" + Branch + "&server_no=S1"));
            Assert.Equal("A002", PosApi.PosApi.Post<string>("InsertQueue?sheet_no=Q15S2&branch_no=" + Branch + "&server_no=S1"));
            // A002 has one ticket, A001, ahead of it.
            Assert.Equal(1, PosApi.PosApi.Post<int>("GetQueueWaitNum?branch_no=" + Branch + "&server_no=S1&queue_no=A002"));

            // Search by number, checking queue time and state, with a 60 duration. The flow_id
            // found identifies the ticket for the later calls.
            DataTable first = PosApi.PosApi.PostBinary<DataTable>("GetQueue?queueNo=A001&validQuTime=true&validState=true&QueueDuration=60");
            long flowId = Convert.ToInt64(first.Rows[0]["flow_id"]);
            // Setting state 1 on A001 takes it out of the wait, so A002 has none ahead and A001 no
            // longer passes the state check of GetQueue.
            Assert.Equal(1, PosApi.PosApi.Post<int>("UpdateQueueState?flowId=" + flowId + "&state=1"));
            Assert.Equal("1", PosApi.PosApi.Post<string>("GetQueueState?flowId=" + flowId));
            Assert.Equal(0, PosApi.PosApi.Post<int>("GetQueueWaitNum?branch_no=" + Branch + "&server_no=S1&queue_no=A002"));
            Assert.Empty(PosApi.PosApi.PostBinary<DataTable>("GetQueue?queueNo=A001&validQuTime=true&validState=true&QueueDuration=60").Rows);

            // Requeueing sets A001's state to "3" and puts it back in line behind A002, so it has
            // one ahead.
            Assert.Equal(1, PosApi.PosApi.Post<int>("Requeue", new t_qu_queue { flow_id = flowId }));
            Assert.Equal("3", PosApi.PosApi.Post<string>("GetQueueState?flowId=" + flowId));
            Assert.Equal(1, PosApi.PosApi.Post<int>("GetQueueWaitNum?branch_no=" + Branch + "&server_no=S1&queue_no=A001"));
        }

        [Fact]
        public void AQueuedStoredValuePaymentIsBookedOnceAndChecked()
        {
            // Pay number 1 of flow Q15F1 takes 20 from the card.
            var pay = new SavPaySubmitParam { savPay = new t_rm_vip_savpay_temp { branch_no = Branch, pos_id = "Q1501", flow_no = "Q15F1", pay_num = 1, card_id = Card, pay_amt = 20m, oper_id = "Q15O" } };

            SavPaySubmitResult first = PosApi.PosApi.Post<SavPaySubmitResult>("SavPaySubmit", pay);
            Assert.True(first.success, first.message);
            // 50 less 20 leaves 30.
            Assert.Equal(30m, first.CardReault.residual_amt);
            // Resending the same flow and pay number succeeds without charging again, so the
            // balance stays 30.
            SavPaySubmitResult again = PosApi.PosApi.Post<SavPaySubmitResult>("SavPaySubmit", pay);
            Assert.True(again.success);
            Assert.Equal(30m, again.CardReault.residual_amt);

            pay.savPay.pay_num = 2;
            pay.savPay.pay_amt = 40m;
            // Pay number 2 asks for 40 against the 30 left and fails with flag FAILURE.
            SavPaySubmitResult over = PosApi.PosApi.Post<SavPaySubmitResult>("SavPaySubmit", pay);
            Assert.False(over.success);
            Assert.Equal(StoredFlag.FAILURE, over.flag);

            // Checking both pay numbers gives PARTSUCCESS overall, ALLSUCCESS for number 1 and
            // FAILURE for number 2, in the order asked.
            SavPayResult check = PosApi.PosApi.Post<SavPayResult>("CheckSavPayList", new CheckSavPayParam { flow_no = "Q15F1", pay_nums = new List<int> { 1, 2 } });
            Assert.Equal(StoredFlag.PARTSUCCESS, check.flag);
            Assert.Equal(new[] { StoredFlag.ALLSUCCESS, StoredFlag.FAILURE }, new[] { check.Rows[0].flag, check.Rows[1].flag });

            Result<SavPayCardResult> unknown = PosApi.PosApi.Post<Result<SavPayCardResult>>("GetSavPayCardInfo", new SavPayCardParam { card_id = "Q15C999" });
            // An unknown card id fails the card lookup.
            Assert.False(unknown.Success);
        }
    }
}
