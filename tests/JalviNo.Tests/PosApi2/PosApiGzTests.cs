/*
 * Drives the credit, gift-goods, card-change, online-order and change-check calls of the POS API
 * against a real database and the in-process site. Each test seeds its rows under the G31 prefix,
 * or GZG31 for pay flows. The constructor adds branch G31B and operator G31O and the shared
 * Cleanup removes them, so every test starts from the same branch and leaves nothing behind.
 * Notices go to a local SMS stub, read back by SentTo, so the credit tests can check the text and
 * order of the messages a number received.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.WEBSERVICE.Model.Account.ChargeAccount;
using EVMETOR.ISHOP4.WEBSERVICE.Model.WOrder;
using JalviNo.CalteNo.Application.Core;
using JalviNo.eShop.PosModel.common;
using JalviNo.Tests.Site;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosApi2
{
    /// <summary>
    /// POSController.OnlineOrders through api/POS: credit (GZ) customers, flows, their payment and notices; gift goods handed out
    /// with a sale; card change; online and gift orders with the scan-and-go refund; the change checks.
    /// </summary>
    [Collection("Site")]
    public class PosApiGzTests : IDisposable
    {
        /// <summary>
        /// Every seeded row and query uses this branch. Its name appears in the SMS texts, and its
        /// close_flag is checked by the store-closed call.
        /// </summary>
        private const string Branch = "G31B";
        /// <summary>
        /// Three fixed digits plus eight digits taken from the clock ticks give an 11-digit number.
        /// The number changes between test instances, so SentTo never picks up messages from an
        /// earlier run.
        /// </summary>
        private readonly string mobile = "139" + DateTime.Now.Ticks.ToString().Substring(10, 8);

        public PosApiGzTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
            // Branch G31B is stored with close_flag '1', which the online-order test expects
            // IsCloseStore to report as true.
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name, branch_clsno, close_flag) VALUES (@b, N'G31店', 'G31A', '1')", P("@b", Branch));
            Exec("INSERT INTO t_sys_operator (oper_id, oper_name, branch_no, oper_status) VALUES ('G31O', N'收银员', @b, '1')", P("@b", Branch));
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            // Child and flow rows are deleted before the operator and the branch they name, and
            // each statement matches only this class's prefixes.
            Exec(@"DELETE FROM t_rm_gzcustomer WHERE branch_no LIKE 'G31%'; DELETE FROM t_rm_gz_receive WHERE branch_no LIKE 'G31%';
                   DELETE FROM t_rm_payflow WHERE flow_no LIKE 'GZG31%'; DELETE FROM t_rm_gzcustomer_temp WHERE temp_cust_no LIKE 'G31%';
                   DELETE FROM t_rm_vip_gift_goods WHERE card_id LIKE 'G31%'; DELETE FROM t_rm_vip_info WHERE card_id LIKE 'G31%';
                   DELETE FROM t_rm_worder_master WHERE sheet_no LIKE 'G31%'; DELETE FROM t_rm_giftorder_master WHERE sheet_no LIKE 'G31%';
                   DELETE FROM t_rm_sorder_detail WHERE order_no LIKE 'G31%'; DELETE FROM t_rm_sorder_master WHERE order_no LIKE 'G31%';
                   DELETE FROM t_sys_operator WHERE oper_id LIKE 'G31%'; DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'G31%'");
        }

        /// <summary>
        /// Returns the content of each message the SMS stub has recorded for the number, in the
        /// stub's order. The credit test relies on that order when it checks the credit notice
        /// before the repayment notice.
        /// </summary>
        private static string[] SentTo(string mobile)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return JArray.Parse(client.DownloadString("http://127.0.0.1:8091/sms/sent?mobile=" + mobile)).Select(m => (string)m["content"]).ToArray();
            }
        }

        [Fact]
        public void ACreditCustomerIsAddedOnceAndItsFlowIsPaidOnceWithANoticeEachTime()
        {
            var customer = new t_rm_gzcustomer_temp { temp_cust_no = "G31K1", cust_name = "G31客户", branch_no = Branch, cust_tel = mobile };
            Assert.True(PosApi.PosApi.Post<Result<bool>>("InsertGZCustomer", customer).Data);
            // Adding the same temp_cust_no a second time fails, and the message names the existing
            // number.
            Result<bool> again = PosApi.PosApi.Post<Result<bool>>("InsertGZCustomer", customer);
            Assert.False(again.Success);
            Assert.Equal("客户编号[G31K1]已存在！", again.Message);
            // Posting with no body fails while the parameters are converted, before any insert is
            // tried.
            Assert.Equal("参数转换异常!", PosApi.PosApi.Post<Result<bool>>("InsertGZCustomer").Message);

            // The branch's next pay number ties together the flow, its payment, the receive row
            // and the credit notice.
            string payNo = PosApi.PosApi.Post<string>("GetGZCustomerNo", Branch);
            var flow = new t_rm_gzcustomer { pay_no = payNo, branch_no = Branch, cust_no = "G31K1", cust_name = "G31客户", pay_amt = 120, oper_id = "G31O" };
            Assert.Equal(1, PosApi.PosApi.Post<int>("InsertGZFlow", flow));
            // The type in the query picks the credit wording for the first SMS, which goes to the
            // cust_tel of the temp customer.
            PosApi.PosApi.Post("InsertGzSendMessage?type=挂账", flow);

            // A single cash line covers the whole 120 owed, so the flow ends fully paid.
            var pay = new DataTable();
            pay.Columns.Add("pay_way");
            pay.Columns.Add("pay_amount", typeof(decimal));
            pay.Rows.Add("RMB", 120m);
            var body = new ListAndDTDto<ReceiveAccountFlow>
            {
                dataTable = pay,
                modelList = new List<ReceiveAccountFlow> { new ReceiveAccountFlow { cust_no = "G31K1", branch_no = Branch, receive_amt = 120 } }
            };
            // The first payment updates one flow. The second finds nothing left to pay and returns
            // 0, so only one t_rm_gz_receive row is written.
            Assert.Equal(1, PosApi.PosApi.Post<int>("UpdateGZFlow?pay_no=" + payNo + "&oper_id=G31O", body));
            Assert.Equal(0, PosApi.PosApi.Post<int>("UpdateGZFlow?pay_no=" + payNo + "&oper_id=G31O", body));
            PosApi.PosApi.Post("UpdateGzSendMessage?type=还款&branch_no=" + Branch + "&oper_id=G31O", body);

            // After payment the flow's pay_status reads "1".
            Assert.Equal("1", PosApi.PosApi.PostBinary<DataTable>("GetGZCustomerFlow", payNo).Rows[0]["pay_status"].ToString());
            Assert.Single(Query("SELECT * FROM t_rm_gz_receive WHERE pay_no = @p", P("@p", payNo)).Rows);
            string[] sent = SentTo(mobile);
            // Exactly two notices were sent: the credit one first, then the repayment one, each
            // with the amount in two decimals, for example 120 shown as 120.00.
            Assert.Equal(2, sent.Length);
            Assert.Contains("G31店挂账120.00元，单号" + payNo, sent[0]);
            Assert.Contains("G31店还款120.00元", sent[1]);
        }

        [Fact]
        public void AMembersCreditInfoShowsItsLimitAndItsCreditAmount()
        {
            // Card G31V1 gets a credit limit of 500, and the member's mobile is the number the
            // later notice is sent to.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, vip_name, mobile, card_type, vip_creditamt) VALUES ('G31V1', 'G31V1', N'G31会员', @m, '1', 500)", P("@m", mobile));
            // The one credit row for the card is 80, and both the member info and the total are
            // expected to report that 80.
            Exec("INSERT INTO t_rm_gzcustomer (pay_no, branch_no, card_id, pay_amt, pay_status) VALUES ('GZG31X1', @b, 'G31V1', 80, '1')", P("@b", Branch));

            // The answer is a JSON array with a single member object carrying both the limit and
            // the credit amount.
            JObject info = (JObject)JArray.Parse(PosApi.PosApi.Post("GetGZVipInfo?cardId=G31V1")).Single();
            Assert.Equal(500m, (decimal)info["vip_creditamt"]);
            Assert.Equal(80m, (decimal)info["gz_amt"]);
            Assert.Equal(80m, PosApi.PosApi.Post<decimal>("GetGZVipAllAmt?cardID=G31V1"));

            // This flow has no phone of its own, only a card_id, yet the notice reaches the mobile
            // stored on that member's record.
            PosApi.PosApi.Post("InsertGzSendMessage?type=挂账", new t_rm_gzcustomer { pay_no = "GZG31X1", branch_no = Branch, card_id = "G31V1", cust_name = "G31会员", pay_amt = 80 });
            Assert.Contains("挂账80.00元", Assert.Single(SentTo(mobile)));
        }

        [Fact]
        public void GiftGoodsHandedOutWithASaleAreMarkedOnceAndFoundByTheSale()
        {
            // Two unclaimed gift rows, gift_status '0', for card G31V2 with no branch set.
            Exec(@"INSERT INTO t_rm_vip_gift_goods (card_id, item_no, item_qty, branch_no, gift_status) VALUES ('G31V2', 'G31I1', 1, '', '0');
                   INSERT INTO t_rm_vip_gift_goods (card_id, item_no, item_qty, branch_no, gift_status) VALUES ('G31V2', 'G31I2', 1, '', '0')");
            // One call returns a DataSet holding a table for each lookup, named after the lookup.
            // G31V2 has no credit rows, so its credit total is 0.
            DataSet all = PosApi.PosApi.PostBinary<DataSet>("GetVipGiftInfo?cardId=G31V2&cardType=1&vipCreditAmt=100&isNoticeGiftInfo=true&branchNo=" + Branch);
            DataTable gifts = all.Tables["GetVipGiftGoodsInfo"];
            Assert.Equal(2, gifts.Rows.Count);
            Assert.Equal(0m, (decimal)all.Tables["GetGZVipAllAmt"].Rows[0][0]);
            // The flow_id of each gift row is what the hand-out call uses to mark it.
            int first = Convert.ToInt32(gifts.Rows[0]["flow_id"]), second = Convert.ToInt32(gifts.Rows[1]["flow_id"]);

            var handed = new List<t_rm_giftgoodsvip> { new t_rm_giftgoodsvip { flow_id = first, get_oper = "G31O", get_branch = Branch, flow_no = "G31F1" } };
            // Handing out the first gift under sale flow G31F1 marks one row. hasGiftGoods then
            // finds gifts for that sale only.
            Assert.Equal(1, PosApi.PosApi.Post<Result<int>>("UpdateVipGiftGoodsStatus", handed).Data);
            Assert.True(PosApi.PosApi.Post<bool>("hasGiftGoods?flowNo=G31F1"));
            Assert.False(PosApi.PosApi.Post<bool>("hasGiftGoods?flowNo=G31F2"));

            handed.Add(new t_rm_giftgoodsvip { flow_id = second, get_oper = "G31O", get_branch = Branch, flow_no = "G31F2" });
            // The batch repeats the claimed first gift, so the whole batch is refused with a
            // message naming that flow_id, and the second gift is not marked for G31F2 either.
            Result<int> twice = PosApi.PosApi.Post<Result<int>>("UpdateVipGiftGoodsStatus", handed);
            Assert.Equal("赠品[" + first + "]不存在或已领取！", twice.Message);
            Assert.False(PosApi.PosApi.Post<bool>("hasGiftGoods?flowNo=G31F2"));
            // An empty list is refused rather than reported as zero rows.
            Assert.False(PosApi.PosApi.Post<Result<int>>("UpdateVipGiftGoodsStatus", new List<t_rm_giftgoodsvip>()).Success);
        }

        [Fact]
        public void ACardChangeMovesTheBalanceAndRefusesAnotherType()
        {
            // residual_amt is stored encrypted, so the balances are seeded and read back through
            // the same Encrypt and Decrypt calls.
            var vip = new RMVipInfoBll();
            Exec(@"INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, residual_amt, vip_end_date) VALUES ('G31V3', 'G31V3', '1', '0', @b, @r1, '2099-01-01');
                   INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, residual_amt, vip_end_date) VALUES ('G31V4', 'G31V4', '1', '0', @b, @r2, '2099-01-01');
                   INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, vip_end_date) VALUES ('G31V5', 'G31V5', '2', '0', @b, '2099-01-01')",
                P("@b", Branch), P("@r1", vip.Encrypt("30")), P("@r2", vip.Encrypt("12")));

            // G31V5 has card_type '2' while G31V3 has '1', and the change is refused with result
            // 7.
            Assert.Equal(7, PosApi.PosApi.Post<Result<int>>("ChangeCard?oldCard=G31V3&newCard=G31V5&operID=G31O&branchNo=" + Branch).Data);
            // The same-type change returns 0 and moves G31V3's 30 onto G31V4's 12, giving the 42
            // checked next.
            Assert.Equal(0, PosApi.PosApi.Post<Result<int>>("ChangeCard?oldCard=G31V3&newCard=G31V4&operID=G31O&branchNo=" + Branch).Data);

            Assert.Equal(42m, Convert.ToDecimal(vip.Decrypt(Query("SELECT residual_amt FROM t_rm_vip_info WHERE card_id = 'G31V4'").Rows[0][0].ToString())));
            // Changing the already-changed G31V3 again returns 3.
            Assert.Equal(3, PosApi.PosApi.Post<Result<int>>("ChangeCard?oldCard=G31V3&newCard=G31V4&operID=G31O&branchNo=" + Branch).Data);
        }

        [Fact]
        public void OnlineAndGiftOrdersAreCountedDealtAndAScanAndGoOrderListedForRefund()
        {
            // Seeds one new online order, one new gift order and a scan-and-go order in state '1'
            // with a line of 2 at 5 that has nothing returned yet.
            Exec(@"INSERT INTO t_rm_worder_master (sheet_no, branch_no, card_id, order_state, ret_status) VALUES ('G31W1', @b, 'G31V1', '0', '0');
                   INSERT INTO t_rm_giftorder_master (sheet_no, branch_no, card_id, order_state) VALUES ('G31G1', @b, 'G31V1', '0');
                   INSERT INTO t_rm_sorder_master (order_no, branch_no, order_state) VALUES ('G31S1', @b, '1');
                   INSERT INTO t_rm_sorder_detail (order_no, item_no, qty, price, ret_qty) VALUES ('G31S1', 'G31I1', 2, 5, 0)", P("@b", Branch));

            Assert.Equal(1, PosApi.PosApi.Post<int>("CheckNewWOrder?branchNo=" + Branch));
            // The search text is sent as Base64 of the sheet number's bytes in the system default
            // encoding.
            string where = Convert.ToBase64String(Encoding.Default.GetBytes("G31W1"));
            Assert.Single(PosApi.PosApi.PostBinary<DataTable>("GetWOrderNewByWhere?currentBranchNo=" + Branch + "&branchNo=", where).Rows);
            // Recording the delivery and dealing the order both succeed, after which the order's
            // state reads "1".
            Assert.True(PosApi.PosApi.Post<bool>("UpdateOrderDeliver", new UpdateOrderDeliverDTO { sheet_no = "G31W1", deliver_company = "G31", deliver_no = "D1" }));
            Assert.True(PosApi.PosApi.Post<bool>("DealWOrder?sheet_no=G31W1"));
            Assert.Equal("1", PosApi.PosApi.Post<string>("checkWOrderNewState?sheet_no=G31W1"));
            // An unknown sheet number fails the return-status check.
            Assert.False(PosApi.PosApi.Post<Result<string>>("checkOrderRetStatus?sheet_no=G31W9").Success);

            // Dealing G31G1 with status 1 takes it out of the count of new gift orders, from 1 to
            // 0.
            Assert.Equal(1, PosApi.PosApi.Post<int>("CheckNewGiftOrder?branchNo=" + Branch));
            Assert.True(PosApi.PosApi.Post<bool>("DealGiftOrder?orderNo=G31G1&order_status=1"));
            Assert.Equal(0, PosApi.PosApi.Post<int>("CheckNewGiftOrder?branchNo=" + Branch));

            // The refund lookup returns a table named SOrderDetail with the order's single item
            // line.
            Assert.Equal(1, PosApi.PosApi.PostBinary<DataSet>("ScanShopingRefundOrder?branchNo=" + Branch, "G31S1").Tables["SOrderDetail"].Rows.Count);
            // For item G31I1 the expected answer is an empty string.
            Assert.Equal("", PosApi.PosApi.Post<string>("ScanShopingNeedRefundPart?orderNo=G31S1", "G31I1"));
            // True because the branch was seeded with close_flag '1'.
            Assert.True(PosApi.PosApi.Post<bool>("IsCloseStore?storeNo=" + Branch));
        }

        [Fact]
        public void ATableChangedSinceTheTillsTimeIsSeen()
        {
            // The online order row is stamped with the database's current time, which the time
            // windows below are set around.
            Exec("INSERT INTO t_rm_worder_master (sheet_no, branch_no, order_state, oper_date) VALUES ('G31W2', @b, '1', GETDATE())", P("@b", Branch));
            // Times one hour before and one hour after now, in yyyyMMddHHmmss form as the till
            // sends them.
            string before = DateTime.Now.AddHours(-1).ToString("yyyyMMddHHmmss"), after = DateTime.Now.AddHours(1).ToString("yyyyMMddHHmmss");

            // A change since an hour ago is seen, while nothing has changed after an hour from
            // now. The same table name is used for both check calls.
            Assert.True(PosApi.PosApi.Post<bool>("CheckPrice?tableName=t_rm_worder_master&minStr=" + before + "&branchNo=" + Branch));
            Assert.False(PosApi.PosApi.Post<bool>("CheckPromotionProject?tableName=t_rm_worder_master&minStr=" + after + "&branchNo=" + Branch));
            // An old timestamp of "none" is reported as changed.
            Assert.True(PosApi.PosApi.Post<bool>("CheckItemInfo?oldTS=none"));
        }
    }
}
