/*
 * Runs room, pay-reward, owner-app, appointment, prize, plus-membership and score-exchange calls
 * of the POS API as a till would, then checks the answers and the rows left in the database. All
 * rows use branch R32B or the R32 prefix. The constructor and Dispose both run Cleanup over every
 * table the tests touch, so the tests can run in any order. Day builds the yyyyMMddHHmmss times
 * the room calls take, and Room posts a room action for the branch and operator 1001. AppSettings
 * edits the live appSettings in memory for the QR-code test, and that test restores the key in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using JalviNo.CalteNo.Application.Vip;
using JalviNo.CalteNo.Application.WeiXin;
using JalviNo.eShop.PosModel;
using JalviNo.Tests.Site;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosApi2
{
    /// <summary>
    /// POSController.Appointments through api/POS: rooms booked, checked in, delayed and out; pay-reward plans and a sale's payments
    /// for a return; the owner's-app QR code; appointments, prizes and item names posted as a till posts them.
    /// </summary>
    [Collection("Site")]
    public class PosApiRoomTests : IDisposable
    {
        private const string Branch = "R32B";

        public PosApiRoomTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            // Rooms and bookings are removed by branch, and the other rows by their R32 prefix.
            // Stock and stock flows go before items and members, since the score exchange writes
            // both.
            Exec("DELETE FROM t_rm_jici_room WHERE branch_no = @b", P("@b", Branch));
            Exec("DELETE FROM t_rm_jici_room_reserve WHERE branch_no = @b", P("@b", Branch));
            Exec("DELETE FROM t_rm_pay_reward WHERE plan_no LIKE 'R32%'");
            Exec("DELETE FROM t_rm_payflow WHERE flow_no LIKE 'R32%'");
            Exec("DELETE FROM t_rm_vip_appointment WHERE card_id LIKE 'R32%'");
            Exec("DELETE FROM t_rm_online_prize WHERE flow_no LIKE 'R32%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'R32%'");
            Exec("DELETE FROM t_rm_vip_stored WHERE sheet_no LIKE 'R32%'");
            Exec("DELETE FROM t_rm_olscore_flow WHERE flow_no LIKE 'R32%'");
            Exec("DELETE FROM t_im_branch_stock WHERE branch_no = @b", P("@b", Branch));
            Exec("DELETE FROM t_im_flow WHERE branch_no = @b", P("@b", Branch));
            Exec("DELETE FROM t_rm_vip_acclist WHERE card_id LIKE 'R32%'");
            Exec("DELETE FROM t_rm_vip_info WHERE card_id LIKE 'R32%'");
        }

        /// <summary>
        /// Returns today plus the given number of days, followed by a six-digit time. For example
        /// Day(2) is noon two days from now, and Day(0, "235959") is the last second of today.
        /// </summary>
        private static string Day(int days, string time = "120000")
        {
            return DateTime.Today.AddDays(days).ToString("yyyyMMdd") + time;
        }

        private static string Room(string action, string query)
        {
            // Every room action is sent for branch R32B by operator 1001, and the action's answer
            // comes back as a string, empty on success.
            return PosApi.PosApi.Post<string>(action + "?branch_no=" + Branch + "&oper_id=1001&" + query);
        }

        [Fact]
        public void ARoomIsBookedCheckedInDelayedAndCheckedOut()
        {
            // Two free rooms, both with status '0', for the booking and check-in steps.
            Exec("INSERT INTO t_rm_jici_room (branch_no, jici_roomno, room_name, room_status) VALUES (@b, 'R1', N'一号房', '0'), (@b, 'R2', N'二号房', '0')", P("@b", Branch));

            // The booking covers whole days: another card's booking that meets it is refused.
            Assert.Equal("", Room("ReserveRoom", "jici_roomno=R1&card_id=R32C1&dt_bdateStr=" + Day(1, "183000") + "&dt_edateStr=" + Day(2, "080000")));
            // The first booking's stored end runs to the end of day 2, so a booking by another
            // card starting at noon on day 2 meets it and is refused.
            Assert.Contains("已被预订", Room("ReserveRoom", "jici_roomno=R1&card_id=R32C2&dt_bdateStr=" + Day(2) + "&dt_edateStr=" + Day(3)));
            DataRow booking = Assert.Single(PosApi.PosApi.PostBinary<DataTable>("GetReserveRoomList?branch_no=" + Branch).Rows.Cast<DataRow>());
            // The end asked for was 08:00 on day 2, but it is stored as day 2 plus 86399 seconds,
            // which is 23:59:59.
            Assert.Equal(DateTime.Today.AddDays(2).AddSeconds(86399), Convert.ToDateTime(booking["dt_edate"]));
            // Filter 2 lists R1, the booked room, first.
            Assert.Equal("R1", PosApi.PosApi.PostBinary<DataTable>("GetRoomFilter?branch_no=" + Branch + "&filtertype=2").Rows[0]["jici_roomno"].ToString());
            // Until tomorrow's booking, R1 is free today for another card.
            Assert.True(PosApi.PosApi.Post<bool>("CheckRoom?branch_no=" + Branch + "&jici_roomno=R1&oper_id=1001&card_id=R32C2&dt_edateStr=" + Day(0, "235959")));
            // The booking starts at 18:30 tomorrow, yet a stay ending at noon tomorrow is refused,
            // because the booking is held from the start of its first day.
            Assert.False(PosApi.PosApi.Post<bool>("CheckRoom?branch_no=" + Branch + "&jici_roomno=R1&oper_id=1001&card_id=R32C2&dt_edateStr=" + Day(1)));

            string cancel = "CancelRoom?flow_no=" + booking["flow_no"] + "&branch_no=" + Branch + "&jici_roomno=R1&oper_id=1001&card_id=R32C1";
            // Cancelling works once. The second attempt finds no booking and returns false, and
            // the list is then empty.
            Assert.True(PosApi.PosApi.Post<bool>(cancel));
            Assert.False(PosApi.PosApi.Post<bool>(cancel));
            Assert.Empty(PosApi.PosApi.PostBinary<DataTable>("GetReserveRoomList?branch_no=" + Branch).Rows);

            Assert.True(PosApi.PosApi.Post<bool>("CheckinRoom?branch_no=" + Branch + "&jici_roomno=R2&oper_id=1001&card_id=R32C1&dt_edateStr=" + Day(0, "235959")));
            // While R2 is in use by R32C1, checking another card into it is refused.
            Assert.False(PosApi.PosApi.Post<bool>("CheckinRoom?branch_no=" + Branch + "&jici_roomno=R2&oper_id=1001&card_id=R32C2&dt_edateStr=" + Day(0, "235959")));
            Assert.Equal("R2", Assert.Single(PosApi.PosApi.PostBinary<DataTable>("GetRoomInfo?branch_no=" + Branch + "&card_id=R32C1").Rows.Cast<DataRow>())["jici_roomno"].ToString());
            // With R1's booking cancelled and R2 occupied, filter 0 lists only R1.
            Assert.Equal(new[] { "R1" }, PosApi.PosApi.PostBinary<DataTable>("GetRoomFilter?branch_no=" + Branch + "&filtertype=0").Rows.Cast<DataRow>().Select(r => r["jici_roomno"].ToString()));

            // A delay must end later, and not run into another card's booking.
            Assert.Equal("", Room("ReserveRoom", "jici_roomno=R2&card_id=R32C2&dt_bdateStr=" + Day(2) + "&dt_edateStr=" + Day(2)));
            // R2's stay currently ends at 23:59:59 today, so a new end at noon today is not later
            // and is refused.
            Assert.Contains("晚于", Room("DelayRoom", "jici_roomno=R2&dt_edateStr=" + Day(0, "120000")));
            // Noon on day 2 falls inside R32C2's booking for that day.
            Assert.Contains("已被预订", Room("DelayRoom", "jici_roomno=R2&dt_edateStr=" + Day(2)));
            // Noon tomorrow is later than the current end and clear of the day-2 booking, so the
            // delay succeeds with an empty answer.
            Assert.Equal("", Room("DelayRoom", "jici_roomno=R2&dt_edateStr=" + Day(1)));

            Assert.True(PosApi.PosApi.Post<bool>("CheckoutRoom?branch_no=" + Branch + "&jici_roomno=R2&oper_id=1001"));
            // Checking out twice fails the second time, and once R2 is no longer in use it cannot
            // be delayed.
            Assert.False(PosApi.PosApi.Post<bool>("CheckoutRoom?branch_no=" + Branch + "&jici_roomno=R2&oper_id=1001"));
            Assert.Contains("未在使用中", Room("DelayRoom", "jici_roomno=R2&dt_edateStr=" + Day(1)));
            Assert.Equal(2, PosApi.PosApi.PostBinary<DataTable>("GetRoomList?branch_no=" + Branch).Rows.Count);
            // Booking a room number the branch does not have gives an error.
            Assert.Contains("不存在", Room("ReserveRoom", "jici_roomno=R9&card_id=R32C1&dt_bdateStr=" + Day(1) + "&dt_edateStr=" + Day(1)));
        }

        [Fact]
        public void PayRewardPlansInForceAndTheSourceSalesPaymentsAreListed()
        {
            // R32P1 runs from yesterday to tomorrow, so it is in force. R32P2 ended two days ago.
            Exec("INSERT INTO t_rm_pay_reward (plan_no, plan_name, pay_way, pay_amt, reward_amt, begin_date, end_date) VALUES " +
                "('R32P1', N'满额礼', 'RMB', 100, 10, @b1, @e1), ('R32P2', N'已过期', 'RMB', 100, 10, @b2, @e2)",
                P("@b1", DateTime.Today.AddDays(-1)), P("@e1", DateTime.Today.AddDays(1)), P("@b2", DateTime.Today.AddDays(-9)), P("@e2", DateTime.Today.AddDays(-2)));
            DataSet ds = PosApi.PosApi.PostBinary<DataSet>("GetPayReward");
            // Only this test's plans are compared, so plans from other data in the table do not
            // affect the result. The expired plan is not listed.
            Assert.Equal(new[] { "R32P1" }, ds.Tables["PayReward"].Rows.Cast<DataRow>().Select(r => r["plan_no"].ToString()).Where(n => n.StartsWith("R32")));

            // Flow R32F1 has two payment lines at R32B and one at another branch, R32X.
            Exec("INSERT INTO t_rm_payflow (flow_no, branch_no, pay_way, sale_amount, pay_amount, sell_way) VALUES ('R32F1', @b, 'RMB', 30, 20, 'A'), ('R32F1', @b, 'WX', 30, 10, 'A'), ('R32F1', 'R32X', 'RMB', 5, 5, 'A')",
                P("@b", Branch));
            JArray pays = JArray.Parse(PosApi.PosApi.Post("GetReturnSrcFlowPayList?storeNo=" + Branch + "&flowNo=R32F1"));
            // Only the source branch's lines come back, RMB then WX. The R32X line is left out
            // even though it has the same flow number.
            Assert.Equal(new[] { "RMB", "WX" }, pays.Select(p => (string)p["pay_way"]));
        }

        [Fact]
        public void TheOwnersAppQrCodeCarriesTheLockKeyAndBranch()
        {
            // The call returns a JSON string holding a ResponseDto. Its link is the configured
            // Boss3QcodeUrl with the lock key, the branch, offline=1 and demo=1 added, the last
            // because IsDemo is true.
            ResponseDto<string> dto = JsonConvert.DeserializeObject<ResponseDto<string>>(PosApi.PosApi.Post<string>("OfflineGetBossShopInfo?LockKey=R32K&BranchNo=" + Branch + "&IsDemo=true"));
            Assert.True(dto.success);
            Assert.Equal("", dto.message);
            Assert.Equal("http://127.0.0.1:8080/boss3/bind?lock_key=R32K&branch_no=R32B&offline=1&demo=1", dto.Result);

            // Without the address set, the answer says so.
            var settings = AppSettings();
            string url = settings["Boss3QcodeUrl"].Value;
            // The key is removed from the live in-memory settings, and the finally block puts the
            // same value back so later tests still find it even if an assertion fails.
            settings.Remove("Boss3QcodeUrl");
            try
            {
                dto = JsonConvert.DeserializeObject<ResponseDto<string>>(PosApi.PosApi.Post<string>("OfflineGetBossShopInfo?LockKey=R32K&BranchNo=" + Branch + "&IsDemo=false"));
                Assert.False(dto.success);
                Assert.Contains("Boss3QcodeUrl", dto.message);
            }
            finally
            {
                settings.Add("Boss3QcodeUrl", url);
            }
        }

        /// <summary>
        /// Reaches the ConfigurationManager's private static configSystem field, then its
        /// non-public Configuration property, to get the appSettings collection the in-process site
        /// reads. Changes made here are seen by the next request without writing any file.
        /// KeepConfig runs first.
        /// </summary>
        private static System.Configuration.KeyValueConfigurationCollection AppSettings()
        {
            SiteHarness.KeepConfig();
            object system = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var config = (System.Configuration.Configuration)system.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system);
            return ((System.Configuration.AppSettingsSection)config.GetSection("appSettings")).Settings;
        }

        [Fact]
        public void AnAppointmentPrizesAndItemNamesArePostedAsATillPostsThem()
        {
            var dto = new VipAppointmentDto { card_id = "R32C1", technician_no = "R32T1", branch_no = Branch, appointment_date = DateTime.Today.AddDays(1), begin_time = "10:00" };
            var added = JsonConvert.DeserializeObject<ResponseDto<VipAppointmentDto>>(PosApi.PosApi.Post<string>("AddAppointment", dto));
            Assert.NotNull(added.Result);
            // The same card, technician, day and start time a second time gives no result and a
            // message saying an appointment already exists.
            var again = JsonConvert.DeserializeObject<ResponseDto<VipAppointmentDto>>(PosApi.PosApi.Post<string>("AddAppointment", dto));
            Assert.Null(again.Result);
            Assert.Contains("已有预约", again.message);
            // Confirming succeeds once. Confirming the same appointment again fails with a
            // non-empty message.
            Assert.True(PosApi.PosApi.Post<ResponseDto>("ConfirmAppointment", added.Result).success);
            ResponseDto twice = PosApi.PosApi.Post<ResponseDto>("ConfirmAppointment", added.Result);
            Assert.False(twice.success);
            Assert.NotEmpty(twice.message);
            // The appointment is deleted by the v_guid returned when it was added.
            Assert.True(PosApi.PosApi.Post<ResponseDto>("DeleteAppointments", new List<string> { added.Result.v_guid }).success);

            // The prize starts with status '0'.
            Exec("INSERT INTO t_rm_online_prize (flow_no, card_id, prize_name, status, oper_date) VALUES ('R32W1', 'R32C1', N'奖品', '0', GETDATE())");
            var prizes = new List<RptOnlinePrizeDTO> { new RptOnlinePrizeDTO { flow_no = "R32W1" } };
            // The first save takes the prize. The second is refused, and its message names the
            // flow number.
            Assert.True(PosApi.PosApi.Post<ResponseDto<bool>>("SavePrize?shop_id=" + Branch, prizes).Result);
            ResponseDto<bool> taken = PosApi.PosApi.Post<ResponseDto<bool>>("SavePrize?shop_id=" + Branch, prizes);
            Assert.False(taken.Result);
            Assert.Contains("R32W1", taken.message);

            Exec("INSERT INTO t_bd_item_info (item_no, item_name) VALUES ('R32I1', N'R32商品')");
            // Items are sent as "item,qty" pairs separated by ';'. With one known item and one
            // unknown the expected answer is "2".
            Assert.Equal("2", PosApi.PosApi.Post<string>("GetItemNames", "R32I1,2;R32I9,1"));
        }

        [Fact]
        public void PlusIsBoughtWithItsPaymentsPostedAndRefunded()
        {
            // A plus sheet with no card yet and 5 uses remaining.
            Exec("INSERT INTO t_rm_vip_stored (sheet_no, server_no, card_id, remain_count) VALUES ('R32PL1', 'R32S1', '', 5)");
            var pay = new DataTable("pay");
            pay.Columns.Add("pay_way");
            pay.Columns.Add("pay_amount", typeof(decimal));
            pay.Rows.Add("RMB", 99m);
            // The buy query carries sale flow R32PF1, sell way J and blank sale id and memo. The
            // cash line of 99 is posted as the body.
            string buy = "BuyVipPlus?cardId=R32C1&plusNo=R32PL1&flowNo=R32PF1&branchNo=" + Branch + "&casherNo=1001&saleId=&sellWay=J&memo=";

            Assert.True(PosApi.PosApi.Post<bool>(buy, pay));
            // Once R32C1 holds R32PL1, the same sheet bought for R32C2 is refused.
            Assert.False(PosApi.PosApi.Post<bool>(buy.Replace("R32C1", "R32C2"), pay));
            // The month's plus amount is the 99 paid, and the sheet shows as the card's only
            // certificate.
            Assert.Equal(99m, PosApi.PosApi.Post<decimal>("GetPlusCurrentMonthAmount?cardId=R32C1"));
            Assert.Equal("R32PL1", Assert.Single(PosApi.PosApi.PostBinary<DataTable>("GetVipCertificate?cardId=R32C1").Rows.Cast<DataRow>())["sheet_no"].ToString());
            // The sheet numbers go in quoted, and an empty DataSet is posted. After the refund the
            // stored row's com_flag is 'R'.
            Assert.True(PosApi.PosApi.Post<bool>("RefundVipPlus?cardId=R32C1&flowNo=R32PF2&giftcert_nos='R32PL1'&branchNo=" + Branch + "&casherNo=1001&saleId=", new DataSet()));
            Assert.Equal("R", Query("SELECT com_flag FROM t_rm_vip_stored WHERE sheet_no = 'R32PL1'").Rows[0][0].ToString());
        }

        [Fact]
        public void AnOnlineScoreExchangeTakesBranchStockAndPoints()
        {
            // The member starts with 100 points and the branch with 10 in stock of R32I1.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_status, acc_num) VALUES ('R32C1', 'R32C1', '0', 100)");
            Exec("INSERT INTO t_bd_item_info (item_no, item_name) VALUES ('R32I1', N'R32商品')");
            Exec("INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty) VALUES (@b, 'R32I1', 10)", P("@b", Branch));
            var items = new DataTable("items");
            items.Columns.Add("flow_no");
            items.Columns.Add("item_no");
            items.Columns.Add("item_barcode");
            items.Columns.Add("qty", typeof(decimal));
            items.Rows.Add("R32OL1", "R32I1", "69R32", 3m);

            // Exchanging 3 of R32I1 for 40 points, with isSend false.
            Assert.True(PosApi.PosApi.Post<bool>("OLScoreUpdateStock?isSend=false&branchNo=" + Branch + "&card_id=R32C1&operId=1001&adAcc=40", items));
            // The barcode sent with the exchange line is stored against its flow and item.
            Assert.Equal("69R32", PosApi.PosApi.PostBinary<DataTable>("OLScoreItembarcode?oLScoreFlowNo=R32OL1&item_no=R32I1").Rows[0]["item_barcode"].ToString());
            // 100 points less the 40 spent leaves 60.
            Assert.Equal(60m, Convert.ToDecimal(Query("SELECT acc_num FROM t_rm_vip_info WHERE card_id = 'R32C1'").Rows[0][0]));
            var stock = PosApi.PosApi.Post<QueryResponseDto<EVMETOR.ISHOP4.WEBSERVICE.Model.Stock.ItemStockDTO>>("FindStockByItemNos?operId=1001&branchNo=" + Branch, "R32I1;R32I9");
            // 10 in stock less the 3 exchanged leaves 7. R32I9 has no stock row, so only one
            // result comes back.
            Assert.Equal(7m, Assert.Single(stock.Result).stock_qty);
        }
    }
}
