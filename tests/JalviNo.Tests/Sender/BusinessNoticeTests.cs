extern alias Sender;
using System;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Sender
{
    /// <summary>
    /// Notices found from business tables (payments, stored-value and count-card rows, deposits, returns) in the
    /// last hours' window: one notice per event, the event is closed or the breakpoint moves, so a second run sends nothing.
    /// </summary>
    public class BusinessNoticeTests : SenderTest
    {
        [Fact]
        public void ConsumptionNoticeGoesForSalesOfAtLeastTheAmount()
        {
            string big = NewMobile(), small = NewMobile();
            Member("SNX1", big, "大单");
            Member("SNX2", small, "小单");
            // SNX1's payment is 300 and SNX2's is 50, on either side of the 100 threshold passed
            // to the job.
            Payment("SNX-F1", "SNX1", "A", 300);
            Payment("SNX-F2", "SNX2", "A", 50);
            Pending("0", "SNX1", "SNX-F1", 300);
            Pending("0", "SNX2", "SNX-F2", 50);
            bool error = false;
            var service = NewService();

            // The second pass must find the event already handled and send nothing.
            for (int run = 0; run < 2; run++)
            {
                service.VipConsumeAmtAboveSendMessage(1, 100, "#vip_name消费#sale_amt元，单号#flow_no", WindowStart, DateTime.Now, false, "", 24, ref error);
            }

            Assert.False(error);
            // The amount is printed with two decimals, so 300 becomes 300.00.
            Assert.Equal(new[] { "大单消费300.00元，单号SNX-F1" }, Sms(big));
            Assert.Empty(Sms(small));
            Assert.Equal("1", Queue("SNX1", "0")[0]["send_flag"]);
            // The row below the threshold stays pending (send_flag 0) rather than being closed.
            Assert.Equal("0", Queue("SNX2", "0")[0]["send_flag"]);
        }

        [Fact]
        public void CountCardConsumptionWritesOneSentRowAndMovesTheBreakpoint()
        {
            string used = NewMobile(), unused = NewMobile();
            Member("SNJ1", used, "次一");
            Member("SNJ2", unused, "次二");
            // consume_count is 2 for SNJ1 and 0 for SNJ2; with threshold 1, only the first
            // qualifies.
            const string sale = @"INSERT INTO t_rm_vip_stored_saleflow (sheet_no, tel_no, cust_no, cust_name, oper_date, branch_no, server_no, consume_count)
                                  VALUES (@no, @tel, @card, @name, @date, 'SN0101', 'SN-S1', @count)";
            Exec(sale, P("@no", "SNJ-C1"), P("@tel", used), P("@card", "SNJ1"), P("@name", "次一"), P("@date", Recent), P("@count", 2));
            Exec(sale, P("@no", "SNJ-C2"), P("@tel", unused), P("@card", "SNJ2"), P("@name", "次二"), P("@date", Recent), P("@count", 0));
            // The sale's flow_id is read back because the breakpoint must end on it.
            string flowId = Query("SELECT flow_id FROM t_rm_vip_stored_saleflow WHERE sheet_no = 'SNJ-C1'").Rows[0][0].ToString();
            bool error = false;
            var service = NewService();

            for (int run = 0; run < 2; run++)
            {
                service.VipTimeConsumeNumAboveSendMessage(1, 1, "#vip_name于#sale_date在#branch_name使用#stored_name，单号#stored_sheet_no",
                    WindowStart, DateTime.Now, "", 24, ref error);
            }

            // #sale_date is the sale's oper_date as yyyy-MM-dd HH:mm:ss, and Recent is cut to
            // whole seconds so the two agree. The branch and service names come from the fixture's
            // SN01 and SN-S1 rows.
            string text = "次一于" + Recent.ToString("yyyy-MM-dd HH:mm:ss") + "在一号店使用洗护套餐，单号SNJ-C1";
            Assert.False(error);
            Assert.Equal(new[] { text }, Sms(used));
            Assert.Empty(Sms(unused));
            var rows = Queue("SNJ1", "J");
            Assert.Equal(1, rows.Count);
            // Count-card notices get a new 'J' queue row, written as already sent by SMS. It
            // carries send_flag_wx 2, the value UseSendType sets, and the final text.
            Assert.Equal(new object[] { "1", "2", text }, new[] { rows[0]["send_flag"], rows[0]["send_flag_wx"], rows[0]["mess"] });
            Assert.Equal(flowId, Breakpoint("t_rm_vip_stored_saleflow", "0"));
        }

        [Fact]
        public void DepositNoticeGoesOncePerSheetAndSkipsHandledDeposits()
        {
            string mobile = NewMobile(), handled = NewMobile();
            Member("SND1", mobile, "寄一");
            Member("SND2", handled, "寄二");
            // SND-L1 has two lines, and only the first line's com_no is kept, because the
            // breakpoint is expected to stop there.
            string first = Luggage("SND-L1", "SND1", "A", "0", "奶粉2罐");
            Luggage("SND-L1", "SND1", "A", "0", "纸尿裤1包");
            // com_flag 1 marks this deposit as handled, so it must produce no notice.
            Luggage("SND-L2", "SND2", "A", "1", "奶粉1罐");
            bool error = false;
            var service = NewService();

            for (int run = 0; run < 2; run++)
            {
                service.VipDepositSendMessage(1, "#vip_name您寄存的商品已登记，单号#flow_no", WindowStart, DateTime.Now, "", 24, ref error);
            }

            Assert.False(error);
            Assert.Equal(new[] { "寄一您寄存的商品已登记，单号SND-L1" }, Sms(mobile));
            Assert.Empty(Sms(handled));
            var rows = Query("SELECT send_flag, send_flag_wx, branch_no FROM mess_t_vip_message WHERE card_id = 'SND1' AND oper_type = 'H'").Rows;
            Assert.Equal(1, rows.Count);
            // The queue row stores branch SN01 although the luggage line carries SN0101.
            Assert.Equal(new object[] { "1", "2", "SN01" }, rows[0].ItemArray);
            Assert.Equal(first, Breakpoint("t_rm_tend_luggage_info", "0"));
        }

        [Fact]
        public void ReturnNoticeGoesForNegativeQueueRowsOnly()
        {
            string returned = NewMobile(), bought = NewMobile();
            Member("SNT1", returned, "退一");
            Member("SNT2", bought, "买二");
            // Only SNT1 has a payflow row, a return (sell_way B) of −80. SNT2's queue row is
            // positive and has no payment behind it.
            string comNo = Payment("SNT-F1", "SNT1", "B", -80);
            Pending("0", "SNT1", "SNT-F1", -80);
            Pending("0", "SNT2", "SNT-F2", 50);
            bool error = false;
            var service = NewService();

            for (int run = 0; run < 2; run++)
            {
                service.VipReturnGoodsSendMessage(1, "#vip_name您的退货单#flow_no已退款#sale_amt元", WindowStart, DateTime.Now, "", 24, ref error);
            }

            Assert.False(error);
            // The refund keeps its sign in the text: −80.00.
            Assert.Equal(new[] { "退一您的退货单SNT-F1已退款-80.00元" }, Sms(returned));
            Assert.Empty(Sms(bought));
            var row = Queue("SNT1", "0")[0];
            Assert.Equal(new object[] { "1", "2" }, new[] { row["send_flag"], row["send_flag_wx"] });
            // The positive row is left pending.
            Assert.Equal("0", Queue("SNT2", "0")[0]["send_flag"]);
            Assert.Equal(comNo, Breakpoint("t_rm_payflow", "0"));
        }

        [Fact]
        public void StoredCardPaymentNoticeNeedsTheSaleAndClosesThePayment()
        {
            string paid = NewMobile(), noSale = NewMobile();
            Member("SNP1", paid, "储付");
            Member("SNP2", noSale, "无单");
            // Only SNP-F1 has a sale row. SNP-F2's payment lacks one, so its notice must not go
            // out.
            Exec("INSERT INTO t_rm_saleflow (flow_no) VALUES ('SNP-F1')");
            string flowId = Saving("SNP-F1", "SNP1", "5", 66);
            Saving("SNP-F2", "SNP2", "5", 30);
            Pending("5", "SNP1", "SNP-F1");
            Pending("5", "SNP2", "SNP-F2");
            bool error = false;
            var service = NewService();

            for (int run = 0; run < 2; run++)
            {
                service.StoredCardConsumeSendMessage(1, "#vip_name储值卡支付#save_amt元，单号#flow_no", WindowStart, DateTime.Now, "", 24, "0", 0, ref error);
            }

            Assert.False(error);
            Assert.Equal(new[] { "储付储值卡支付66.00元，单号SNP-F1" }, Sms(paid));
            Assert.Empty(Sms(noSale));
            Assert.Equal("1", Queue("SNP1", "5")[0]["send_flag"]);
            // Sending also closes the savelist row (com_flag 1), and the type 1 breakpoint moves
            // to that row.
            Assert.Equal("1", Query("SELECT com_flag FROM t_rm_vip_savelist WHERE flow_id = " + flowId).Rows[0][0]);
            Assert.Equal(flowId, Breakpoint("t_rm_vip_savelist", "1"));
        }

        [Fact]
        public void RechargeNoticeFillsAmountAndBalanceForActiveCards()
        {
            string active = NewMobile(), stopped = NewMobile();
            // residual_amt is stored encoded; 123.45 in the expected text is what the job shows
            // for it.
            Member("SNA1", active, "充一", residualAmt: "+f8MVkmQdI8=");
            // card_status 1 marks the stopped card, which gets no text.
            Member("SNA2", stopped, "停卡", status: "1");
            string flowId = Saving("SNA-F1", "SNA1", "1", 200);
            Saving("SNA-F2", "SNA2", "1", 100);
            Pending("1", "SNA1", "SNA-F1");
            Pending("1", "SNA2", "SNA-F2");
            bool error = false;
            var service = NewService();

            for (int run = 0; run < 2; run++)
            {
                service.StoredCardRechargeSendMessage(1, "#vip_name充值#save_amt元，余额#residual_amt元", WindowStart, DateTime.Now, "", 24, ref error);
            }

            Assert.False(error);
            Assert.Equal(new[] { "充一充值200.00元，余额123.45元" }, Sms(active));
            Assert.Empty(Sms(stopped));
            Assert.Equal("1", Query("SELECT com_flag FROM t_rm_vip_savelist WHERE flow_id = " + flowId).Rows[0][0]);
            // Recharges keep their breakpoint under type 2, apart from stored-card payments under
            // type 1.
            Assert.Equal(flowId, Breakpoint("t_rm_vip_savelist", "2"));
        }

        [Fact]
        public void CountCardRechargeNoticeFillsPlanExpiryAndBranchInTheWindow()
        {
            string fresh = NewMobile(), old = NewMobile();
            Member("SNK1", fresh, "计充");
            Member("SNK2", old, "旧充");
            const string stored = @"INSERT INTO t_rm_vip_stored (sheet_no, card_id, server_no, valid_date, oper_date, branch_no, com_flag)
                                    VALUES (@no, @card, 'SN-S1', '2027-06-30', @date, 'SN0101', '0')";
            Exec(stored, P("@no", "SNK-S1"), P("@card", "SNK1"), P("@date", Recent));
            // SNK2's plan was sold three days ago, before WindowStart, so its notice is not sent.
            Exec(stored, P("@no", "SNK-S2"), P("@card", "SNK2"), P("@date", DateTime.Now.AddDays(-3)));
            // For this job the breakpoint stores the queue row's flow_id, not an id from
            // t_rm_vip_stored.
            string flowId = Pending("3", "SNK1", "SNK-S1");
            Pending("3", "SNK2", "SNK-S2");
            bool error = false;
            var service = NewService();

            for (int run = 0; run < 2; run++)
            {
                service.VipConsumeRechargeSendMessage(1, "#vip_name已充值#stored_name，有效期至#stored_expire_time，#branch_name",
                    WindowStart, DateTime.Now, "", 24, ref error);
            }

            Assert.False(error);
            // valid_date 2027-06-30 prints with its midnight time, and the plan and branch names
            // come from the fixture's lookup rows.
            Assert.Equal(new[] { "计充已充值洗护套餐，有效期至2027-06-30 00:00:00，一号店" }, Sms(fresh));
            Assert.Empty(Sms(old));
            Assert.Equal(flowId, Breakpoint("t_rm_vip_stored", "0"));
        }
    }
}
