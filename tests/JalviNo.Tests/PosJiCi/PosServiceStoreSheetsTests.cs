/*
 * Exercises the store-side jobs of PosService against the shared test database. Each test seeds
 * rows whose keys start with J11 (transfer sheets with DIJ11), calls the service as a till would,
 * and checks both the returned values and the rows left behind. The constructor runs Cleanup and
 * then inserts the single member card J11V1 at branch J11B, and Dispose runs Cleanup again, so
 * every test starts with that one member and nothing else under the prefix. The Site collection
 * keeps xUnit from running these tests in parallel with other classes in that collection that
 * share the same tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JalviNo.CalteNo.Application.Rpt;
using JalviNo.CalteNo.Application.Vip;
using JalviNo.CalteNo.Application.WeiXin;
using JalviNo.Tests.Site;
using Newtonsoft.Json;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosJiCi
{
    /// <summary>
    /// The other jobs of the PosService.StoreSheets piece as a till calls them: technician appointments, e-invoice records,
    /// coupon bags (gift cards), online prizes, stock sheets and card status, with their error paths.
    /// </summary>
    [Collection("Site")]
    public class PosServiceStoreSheetsTests : IDisposable
    {
        /// <summary>
        /// Every branch, card, flow and item code in this class starts with J11, so the LIKE 'J11%'
        /// deletes in Cleanup catch all of them.
        /// </summary>
        private const string Branch = "J11B";

        public PosServiceStoreSheetsTests()
        {
            SiteHarness.NoRequest();
            // Cleanup runs before seeding so that rows left by an aborted earlier run cannot
            // collide with the insert below or inflate the row counts the tests assert.
            Cleanup();
            // The member starts at card_status '0'; the card status test moves it to '2'.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_status, vip_name, branch_no) VALUES ('J11V1', 'J11V1', '0', N'预约会员', @b)", P("@b", Branch));
        }

        public void Dispose()
        {
            Cleanup();
        }

        /// <summary>
        /// Deletes by prefix from every table a test writes, including flow and log tables the
        /// service fills itself. Detail rows go before their sheet masters, and member rows go
        /// last.
        /// </summary>
        private static void Cleanup()
        {
            Exec("DELETE FROM t_rm_vip_appointment WHERE card_id LIKE 'J11%'");
            Exec("DELETE FROM t_rm_technician WHERE technician_no LIKE 'J11%'");
            Exec("DELETE FROM t_rm_technician_worktime WHERE technician_no LIKE 'J11%'");
            Exec("DELETE FROM t_rpt_tax_ticket_master WHERE flow_no LIKE 'J11%'");
            Exec("DELETE FROM t_rm_saleflow WHERE flow_no LIKE 'J11%'");
            Exec("DELETE FROM t_rm_certbags_info WHERE certb_id LIKE 'J11%'");
            Exec("DELETE FROM t_rm_certbags_flow WHERE card_id LIKE 'J11%'");
            Exec("DELETE FROM t_rm_payflow WHERE card_id LIKE 'J11%'");
            Exec("DELETE FROM t_rm_online_prize WHERE flow_no LIKE 'J11%'");
            Exec("DELETE FROM t_rm_lottery_flow WHERE card_id LIKE 'J11%'");
            Exec("DELETE FROM t_rm_vip_spec_sav WHERE card_id LIKE 'J11%'");
            // SaveDiSheet is expected to build sheet numbers matching DIJ11%, which is the pattern
            // the transfer test uses to look its sheet up.
            Exec("DELETE FROM t_im_sheet_detail WHERE sheet_no LIKE 'DIJ11%'");
            Exec("DELETE FROM t_im_sheet_master WHERE sheet_no LIKE 'DIJ11%'");
            // Covers both the source branch J11O and the destination J11N of the transfer test.
            Exec("DELETE FROM t_im_branch_stock WHERE branch_no LIKE 'J11%'");
            Exec("DELETE FROM t_im_flow WHERE branch_no LIKE 'J11%'");
            Exec("DELETE FROM t_sys_operator_log WHERE trans_no LIKE 'J11%'");
            Exec("DELETE FROM t_rm_vip_info WHERE card_id LIKE 'J11%'");
        }

        [Fact]
        public void AnAppointmentGoesThroughItsStates()
        {
            var service = new PosService();
            // Booked for tomorrow at 10:00 with technician J11T1, who has no t_rm_technician row
            // in this test.
            var dto = new VipAppointmentDto { card_id = "J11V1", technician_no = "J11T1", branch_no = Branch, appointment_date = DateTime.Today.AddDays(1), begin_time = "10:00" };

            VipAppointmentDto added = service.AddAppointment(dto, out string message);
            Assert.NotNull(added);
            // A freshly added appointment is read back in the Unconfirmed state.
            Assert.Equal(ApponintmentStatusEnum.Unconfirmed, service.GetAppointment(added.v_guid).status);
            // The technician is taken at that time: a second booking is refused.
            Assert.Null(service.AddAppointment(new VipAppointmentDto { card_id = "J11V1", technician_no = "J11T1", appointment_date = dto.appointment_date, begin_time = "10:00" }, out message));
            Assert.Contains("已有预约", message);

            // Editing is allowed while the appointment is still Unconfirmed; here it moves from
            // 10:00 to 11:00.
            added.memo = "改时间";
            added.begin_time = "11:00";
            Assert.True(service.UpdateAppointment(added, out message), message);
            Assert.True(service.ConfirmAppointment(added, out message), message);
            // Once confirmed, both a further edit and a second confirm are refused.
            Assert.False(service.UpdateAppointment(added, out message));
            Assert.False(service.ConfirmAppointment(added, out message));
            // Cancelling works from Confirmed, and the Confirmed list for that date is then empty.
            Assert.True(service.CancelAppointment(added, out message), message);
            Assert.Empty(service.GetAppointmentList(dto.appointment_date, "J11V1", null, ApponintmentStatusEnum.Confirmed));
            // ActiveAppointment returns the cancelled booking to Unconfirmed; a null date acts as
            // no date filter, and the one row is found.
            Assert.True(service.ActiveAppointment(added, out message), message);
            Assert.Single(service.GetAppointmentList(null, "J11V1", null, ApponintmentStatusEnum.Unconfirmed));

            Assert.True(service.DeleteAppointments(new List<string> { added.v_guid }, out message));
            // The second delete of the same id finds nothing to remove and returns false.
            Assert.False(service.DeleteAppointments(new List<string> { added.v_guid }, out message));
            Assert.Null(service.GetAppointment(added.v_guid));
        }

        [Fact]
        public void TechniciansAndTheirBookableTimesAreListed()
        {
            var service = new PosService();
            // Both names contain the search text used below, but J11T2 belongs to branch J11X, so
            // the branch filter must drop it.
            Exec("INSERT INTO t_rm_technician (technician_no, technician_name, branch_no) VALUES ('J11T1', N'王理疗', @b), ('J11T2', N'李理疗', 'J11X')", P("@b", Branch));
            DateTime day = DateTime.Today.AddDays(2);
            // Work times are inserted out of order. The result comes back sorted, and each start
            // gets a 45-minute slot: 09:00 becomes 09:00-09:45 and 09:45 becomes 09:45-10:30.
            Exec("INSERT INTO t_rm_technician_worktime (technician_no, branch_no, work_date, work_time) VALUES ('J11T1', @b, @d, '09:45'), ('J11T1', @b, @d, '09:00')", P("@b", Branch), P("@d", day));

            Assert.Equal(new[] { "J11T1" }, service.GetTechnicianInfos("", "理疗", Branch).ConvertAll(t => t.technician_no));
            DataTable times = service.GetTeachnicianAppointments("J11T1", Branch, day);
            Assert.Equal(new object[] { "09:00-09:45", "09:45-10:30" }, new[] { times.Rows[0]["time"], times.Rows[1]["time"] });
        }

        [Fact]
        public void AnEInvoiceIsCreatedForASaleOnceAndDeleted()
        {
            var service = new PosService();
            // One sale line of 88 under flow J11SF1 gives the invoice something to attach to.
            Exec("INSERT INTO t_rm_saleflow (flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_date) VALUES ('J11SF1', @b, 'J11I1', 1, 88, 'A', GETDATE())", P("@b", Branch));
            string err = string.Empty;

            // A flow number with no sale is refused, and the error text says so.
            Assert.False(service.TaxTicketCreate(new RptTaxTicketMasterDTO { flow_no = "J11NOSALE" }, ref err));
            Assert.Contains("不存在", err);
            Assert.True(service.TaxTicketCreate(new RptTaxTicketMasterDTO { flow_no = "J11SF1", buyer_name = "某公司", ticket_amt = 88m, ticket_no = "00112233" }, ref err), err);
            // Only one invoice per sale flow: a second create for J11SF1 is refused even with
            // different fields.
            Assert.False(service.TaxTicketCreate(new RptTaxTicketMasterDTO { flow_no = "J11SF1" }, ref err));
            Assert.Contains("已开票", err);

            RptTaxTicketMasterDTO saved = service.TaxTicketFirstOrDefault("J11SF1");
            // Buyer, amount and ticket number are stored as passed in.
            Assert.Equal(new object[] { "某公司", 88m, "00112233" }, new object[] { saved.buyer_name, saved.ticket_amt, saved.ticket_no });
            Assert.Single(service.FindSaleFlow("J11SF1").Rows);
            Assert.True(service.TaxTicketDelete(saved.id, ref err), err);
            // Deleting by id works once; after that the record is gone and the lookup returns
            // null.
            Assert.False(service.TaxTicketDelete(saved.id, ref err));
            Assert.Null(service.TaxTicketFirstOrDefault("J11SF1"));
        }

        [Fact]
        public void AGiftCardBagIsSoldOnceReturnedOnce()
        {
            var service = new PosService();
            // Bag J11G1 holds one coupon J11Q1 worth 50 and sells for 50, with status '1'.
            Exec("INSERT INTO t_rm_certbags_info (certb_id, certb_name, cert_no, cert_qty, cert_amt, certb_price, status) VALUES ('J11G1', N'礼品卡', 'J11Q1', 1, 50, 50, '1')");
            // The columns the certbag calls read per bag line are bag id, coupon number, quantity
            // and amount.
            var detail = new DataTable("certDetail");
            detail.Columns.Add("certb_id");
            detail.Columns.Add("cert_no");
            detail.Columns.Add("cert_qty", typeof(decimal));
            detail.Columns.Add("amt", typeof(decimal));
            detail.Rows.Add("J11G1", "J11Q1", 1m, 50m);
            string err = string.Empty, message = string.Empty;

            Assert.True(service.CertbagFlowValidator("J11V1", new List<string> { "J11G1" }, detail, ref message), message);
            // Sells the bag under flow J11GF1, paid 50 in RMB by operator 1001, after which the
            // member holds one bag.
            Assert.True(service.InCertbagFlow("J11V1", "J11GF1", "1001", "", Branch, 50m, "RMB", "", "", detail, ref err, "", ""), err);
            Assert.Single(service.GetCertbagsInfoByVip("J11V1", Branch).Rows);
            // The return runs under its own flow J11GF2 and names J11GF1 as the sale it reverses;
            // the member then holds no bags.
            Assert.True(service.ReturnCertbagFlow("J11V1", "J11GF2", "1001", "", Branch, 50m, "RMB", "", "", detail, ref err, "", "J11GF1", 0m), err);
            Assert.Empty(service.GetCertbagsInfoByVip("J11V1", Branch).Rows);
            // A second return against the same original sale J11GF1 is refused.
            Assert.False(service.ReturnCertbagFlow("J11V1", "J11GF3", "1001", "", Branch, 50m, "RMB", "", "", detail, ref err, "", "J11GF1", 0m));
        }

        [Fact]
        public void AnOnlinePrizeIsCollectedOnlyOnce()
        {
            var service = new PosService();
            // The cut-off is five minutes back so that a prize stamped now falls after it.
            DateTime before = DateTime.Now.AddMinutes(-5);
            // Status '0' marks the prize as not yet collected.
            Exec("INSERT INTO t_rm_online_prize (flow_no, card_id, mobile, shop_id, prize_name, prize_qty, status, oper_date) VALUES ('J11W1', 'J11V1', '13911000012', 'S1', N'一等奖', 1, '0', GETDATE())");

            var list = JsonConvert.DeserializeObject<OnlineRewardDTO>(service.GetOnlinePrizeList(before));
            Assert.Contains(list.prizes, p => p.flow_no == "J11W1");
            string val = JsonConvert.SerializeObject(new[] { new RptOnlinePrizeDTO { flow_no = "J11W1" } });
            string message = string.Empty;
            Assert.True(service.SavePrize("S2", val, ref message), message);
            // Collecting the same flow again is refused, and the message reports it as already
            // collected.
            Assert.False(service.SavePrize("S2", val, ref message));
            Assert.Contains("已领取", message);
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // After collection the prize, looked up by mobile for today, carries status '1'.
            Assert.Equal("1", JsonConvert.DeserializeObject<List<RptOnlinePrizeDTO>>(service.GetOnlinePrize(today, today, "13911000012", "")).Find(p => p.flow_no == "J11W1").status);
        }

        [Fact]
        public void ALotteryDrawIsMarkedCollected()
        {
            var service = new PosService();
            // loss_flag starts at '0'.
            Exec("INSERT INTO t_rm_lottery_flow (flow_no, card_id, branch_no, prize_name, loss_flag, oper_date) VALUES ('J11L1', 'J11V1', @b, N'二等奖', '0', GETDATE())", P("@b", Branch));
            string today = DateTime.Today.ToString("yyyy-MM-dd");

            Assert.True(service.UpdateLotteryLoss(new List<string> { "J11L1" }));
            // A flow number that matches no row makes the update report false.
            Assert.False(service.UpdateLotteryLoss(new List<string> { "J11NONE" }));
            Assert.Equal("1", service.GetLotteryHis(today, today, "J11V1", Branch).Rows[0]["loss_flag"].ToString());
        }

        [Fact]
        public void SpecialStoredValueListsSplitPaidUnpaidAndReversedSheets()
        {
            var service = new PosService();
            // Three sheets for the member: SS1 paid and live, SS2 unpaid, and SS3 paid but with
            // com_flag 'R'.
            Exec("INSERT INTO t_rm_vip_spec_sav (flow_no, card_id, branch_no, sav_amt, pay_flag, com_flag) VALUES ('J11SS1', 'J11V1', @b, 100, '1', '0'), " +
                 "('J11SS2', 'J11V1', @b, 200, '0', '0'), ('J11SS3', 'J11V1', @b, 300, '1', 'R')", P("@b", Branch));
            // SS1 has a +100 payment row and a -100 return row, which the two pay-flow lookups at
            // the end read separately.
            Exec("INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, pay_way, pay_amount, sale_amount) VALUES ('J11SS1', 'J11V1', 'S', 'RMB', 100, 100), ('J11SS1', 'J11V1', 'S', 'RMB', -100, -100)");

            // Paid sheets at the branch are SS1 and SS3; the unpaid query with an empty branch
            // returns a single row.
            Assert.Equal(2, service.GetSpecSavList("J11V1", true, Branch).Rows.Count);
            Assert.Single(service.GetSpecSavList("J11V1", false, "").Rows);
            // Only SS1 is reversible: SS2 is unpaid and SS3 carries 'R'.
            DataTable reversible = service.GetReversibleSavList("J11V1");
            Assert.Equal("J11SS1", reversible.Rows[0]["flow_no"].ToString().Trim());
            Assert.Single(reversible.Rows);
            decimal flowId = Convert.ToDecimal(reversible.Rows[0]["flow_id"]);
            Assert.Equal("J11SS1", service.GetSpecSav(flowId).Rows[0]["flow_no"].ToString().Trim());
            // Takes a comma-separated id list; the extra "x" entry adds no row.
            Assert.Single(service.GetSpecSavByFlowNo(flowId + ",x").Rows);
            Assert.Equal(100m, Convert.ToDecimal(service.GetSpecSavPayFlow("J11SS1").Rows[0]["pay_amount"]));
            // The return lookup yields the negative row, while the pay lookup above yields the
            // positive one.
            Assert.Equal(-100m, Convert.ToDecimal(service.GetReturnSpecSavPayFlow("J11SS1").Rows[0]["pay_amount"]));
        }

        [Fact]
        public void ATransferSheetMovesStockWhenApprovedOnce()
        {
            var service = new PosService();
            // Source branch J11O holds 10 units at cost 2; J11N has no stock row yet.
            Exec("INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty, cost_price) VALUES ('J11O', 'J11I1', 10, 2)");
            var details = new DataTable("details");
            details.Columns.Add("item_no");
            details.Columns.Add("real_qty", typeof(decimal));
            details.Columns.Add("item_price", typeof(decimal));

            // A sheet with no detail lines is refused.
            Assert.False(service.SaveDiSheet("J11O", "J11N", "", "1001", "J11", "", details, out string message));
            details.Rows.Add("J11I1", 4m, 2m);
            Assert.True(service.SaveDiSheet("J11O", "J11N", "", "1001", "J11", "", details, out message), message);
            string sheetNo = Query("SELECT sheet_no FROM t_im_sheet_master WHERE sheet_no LIKE 'DIJ11%'").Rows[0][0].ToString();

            // Approval moves 4 units from J11O (10 down to 6) to J11N (a new row of 4). A second
            // approval of the same sheet is refused and moves nothing more.
            Assert.True(service.ApproveDiSheet(sheetNo, "1001", "J11", "", out message), message);
            Assert.False(service.ApproveDiSheet(sheetNo, "1001", "J11", "", out message));
            Assert.Equal(6m, Convert.ToDecimal(Query("SELECT stock_qty FROM t_im_branch_stock WHERE branch_no = 'J11O' AND item_no = 'J11I1'").Rows[0][0]));
            Assert.Equal(4m, Convert.ToDecimal(Query("SELECT stock_qty FROM t_im_branch_stock WHERE branch_no = 'J11N' AND item_no = 'J11I1'").Rows[0][0]));
        }

        [Fact]
        public void ACardStatusChangesOnlyForAnExistingCard()
        {
            var service = new PosService();
            // Sets card J11V1 to status '2' with a reason text, on behalf of operator 1001.
            Assert.True(service.UpdateCardStatus("挂失", "2", new EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_info { card_id = "J11V1", oper_id = "1001" }, out string msg), msg);
            Assert.Equal("2", service.GetSingleVipCardOtherAllStatus("J11V1", false, "0", Branch, false).Rows[0]["card_status"].ToString());
            // The default listing leaves out a card in status '2'; the extra trailing true
            // includes it.
            Assert.Empty(service.GetListAllStatusVipCard("J11V1", false, 0, "0", Branch, false, "").Rows);
            Assert.Single(service.GetListAllStatusVipCard("J11V1", false, 0, "0", Branch, false, "", true).Rows);
            // An unknown card id makes the update return false.
            Assert.False(service.UpdateCardStatus("挂失", "2", new EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_info { card_id = "J11NONE" }, out msg));
        }

        [Fact]
        public void AFaceMatchesTheCardItWasFirstBoundTo()
        {
            var service = new PosService();
            // A second valid card lets the test try to rebind the same face.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_status) VALUES ('J11V2', 'J11V2', '0')");

            // A face with no binding yields an empty string.
            Assert.Equal(string.Empty, service.FaceCardId("J11FACE1"));
            Assert.Equal("J11V1", service.FaceCardId_ex("J11FACE1", "J11V1"));
            // The first binding sticks: asking to bind J11V2 still returns J11V1, and the plain
            // lookup agrees.
            Assert.Equal("J11V1", service.FaceCardId_ex("J11FACE1", "J11V2"));
            Assert.Equal("J11V1", service.FaceCardId("J11FACE1"));
        }
    }
}
