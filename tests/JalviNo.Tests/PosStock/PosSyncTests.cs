/*
 * Tests PosService calls a till uses against rows seeded with an S12 prefix: gift goods,
 * cumulative full-gift, GZ pay flows and customers, card change with an encrypted balance, and
 * scan-and-go refunds. The constructor seeds branch S12B2 and operator S12O2, which most calls
 * pass as their branch and operator. Cleanup runs before and after each test and also removes the
 * can_vip_card_change setting. The test that adds card-change settings removes them itself in a
 * finally block.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosStock
{
    /// <summary>
    /// The jobs of PosServiceSync as the till calls them: members' gift goods and cumulative full-gift,
    /// shopping-card (GZ) flows and customers, card change with the encrypted balance, scan-and-go refunds.
    /// </summary>
    [Collection("Site")]
    public class PosSyncTests : IDisposable
    {
        private const string Branch = "S12B2";

        public PosSyncTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name, branch_clsno) VALUES (@b, N'同步门店', 'S12A')", P("@b", Branch));
            Exec("INSERT INTO t_sys_operator (oper_id, oper_name, branch_no, oper_status) VALUES ('S12O2', N'收银员', @b, '1')", P("@b", Branch));
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            Exec(@"DELETE FROM t_rm_vip_gift_goods WHERE card_id LIKE 'S12%'; DELETE FROM t_pm_vip_fullgift_master WHERE sheet_no LIKE 'S12%';
                   DELETE FROM t_pm_vip_fullgift_detail WHERE sheet_no LIKE 'S12%'; DELETE FROM t_rm_vip_fullgift_flow WHERE card_id LIKE 'S12%';
                   DELETE FROM t_rm_gzcustomer WHERE branch_no LIKE 'S12%'; DELETE FROM t_rm_gz_receive WHERE branch_no LIKE 'S12%';
                   DELETE FROM t_rm_payflow WHERE flow_no LIKE 'GZS12%'; DELETE FROM t_rm_gzcustomer_temp WHERE temp_cust_no LIKE 'S12%';
                   DELETE FROM t_rm_vip_info WHERE card_id LIKE 'S12%'; DELETE FROM t_sys_operator WHERE oper_id LIKE 'S12%';
                   DELETE FROM t_rm_sorder_detail WHERE order_no LIKE 'S12%'; DELETE FROM t_rm_sorder_master WHERE order_no LIKE 'S12%';
                   DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'S12%'; DELETE FROM t_sys_system WHERE sys_var_id = 'can_vip_card_change'");
        }

        [Fact]
        public void AGiftGoodIsListedUntilItIsHandedOut()
        {
            // S12G1 has an empty branch_no and S12G2 belongs to branch S12BX; only S12G1 is listed
            // for S12B2.
            Exec(@"INSERT INTO t_rm_vip_gift_goods (card_id, item_no, item_qty, branch_no, gift_status) VALUES ('S12V2', 'S12G1', 1, '', '0');
                   INSERT INTO t_rm_vip_gift_goods (card_id, item_no, item_qty, branch_no, gift_status) VALUES ('S12V2', 'S12G2', 1, 'S12BX', '0')");
            var service = new PosService();

            DataTable gifts = service.GetVipGiftGoodsInfo("S12V2", Branch);
            Assert.Single(gifts.Rows);
            // Handing a good out by its flow_id sets gift_status to 1 and records the operator and
            // branch, after which the good leaves the list. GetVipGiftInfo still returns 4 tables.
            service.UpdateVipGiftGoodsStatus(gifts.Rows[0]["flow_id"].ToString(), "S12O2", Branch);

            Assert.Empty(service.GetVipGiftGoodsInfo("S12V2", Branch).Rows);
            Assert.Equal(4, service.GetVipGiftInfo("S12V2", "1", 1, true, Branch).Tables.Count);
            DataTable row = Query("SELECT gift_status, get_oper, get_branch FROM t_rm_vip_gift_goods WHERE item_no = 'S12G1'");
            Assert.Equal("1|S12O2|S12B2", string.Join("|", row.Rows[0].ItemArray).Replace(" ", ""));
        }

        [Fact]
        public void MembersAreFoundByTypePointsAndSpending()
        {
            // Two members of type S12T: one with 100 points and 500 spent, one with 10 points and
            // 900 spent. With the flag false one of them matches the 50 and 100 bounds; with it
            // true both do.
            Exec(@"INSERT INTO t_rm_vip_info (card_id, card_no, card_type, acc_num, consum_count) VALUES ('S12V2', 'S12V2', 'S12T', 100, 500);
                   INSERT INTO t_rm_vip_info (card_id, card_no, card_type, acc_num, consum_count) VALUES ('S12V3', 'S12V3', 'S12T', 10, 900)");
            var service = new PosService();

            Assert.Single(service.GetVipMultiAccAmtInfo("S12T", "50", "100", false).Rows);
            Assert.Equal(2, service.GetVipMultiAccAmtInfo("S12T", "50", "100", true).Rows.Count);
        }

        [Fact]
        public void CumulativeFullGiftCountsWhatTheMemberReceived()
        {
            // Only S12M1 is approved, and its detail offers 5 of S12G1.
            Exec(@"INSERT INTO t_pm_vip_fullgift_master (sheet_no, branch_no, card_type, begin_date, end_date, approve_flag) VALUES ('S12M1', '', '1', '2000-01-01', '2099-01-01', '1');
                   INSERT INTO t_pm_vip_fullgift_master (sheet_no, branch_no, card_type, begin_date, end_date, approve_flag) VALUES ('S12M2', '', '1', '2000-01-01', '2099-01-01', '0');
                   INSERT INTO t_pm_vip_fullgift_detail (sheet_no, item_no, gift_qty) VALUES ('S12M1', 'S12G1', 5)");
            var service = new PosService();

            // Entries are separated by & and each holds card|sheet|item|qty, here giving 2 and
            // then 1 of S12G1.
            service.SaveVipCumalativeFullGiftGoods("S12V2|S12M1|S12G1|2&S12V2|S12M1|S12G1|1", "S12O2", Branch, "");

            // The dictionary string sums the entries to S12M1|3.0000, and that same string feeds
            // GetVipCumalativeFullGiftGoodsInfo, whose gifted_qty is 3.
            string dic = service.GetVipCumalativeFullGiftGoodsDic("S12V2", "1", Branch);
            Assert.Equal("S12M1|3.0000", dic);
            DataTable info = service.GetVipCumalativeFullGiftGoodsInfo(dic);
            Assert.Equal(3m, (decimal)info.Rows[0]["gifted_qty"]);
            // An entry with only two fields throws ArgumentException.
            Assert.Throws<ArgumentException>(() => service.SaveVipCumalativeFullGiftGoods("S12V2|S12M1", "S12O2", Branch, ""));
        }

        [Fact]
        public void AGZFlowIsInsertedThenPaidOnce()
        {
            var service = new PosService();
            // Pay numbers begin with GZ followed by the branch.
            string payNo = service.GetGZCustomerNo(Branch);
            Assert.StartsWith("GZS12B2", payNo);

            Assert.Equal(1, service.InsertGZFlow(new t_rm_gzcustomer { pay_no = payNo, branch_no = Branch, cust_no = "S12K1", card_id = "S12V2", pay_amt = 300, oper_id = "S12O2" }));
            Assert.Equal(payNo, service.GetGZCustomerNo(Branch).Substring(0, payNo.Length - 1) + payNo.Substring(payNo.Length - 1));
            // An inserted but unpaid flow adds nothing to the card's total.
            Assert.Equal(0m, service.GetGZVipAllAmt("S12V2"));

            var pay = new DataTable();
            pay.Columns.Add("pay_way");
            pay.Columns.Add("pay_amount", typeof(decimal));
            pay.Rows.Add("RMB", 300m);
            string flows = "[{\"cust_no\":\"S12K1\",\"branch_no\":\"S12B2\",\"receive_amt\":300}]";
            // The first payment returns 1 and a repeat returns 0, leaving one payflow row and one
            // receive row. The flow then has pay_status 1 and the card's total is 300.
            Assert.Equal(1, service.UpdateGZFlow(payNo, pay, "S12O2", flows));
            Assert.Equal(0, service.UpdateGZFlow(payNo, pay, "S12O2", flows));

            Assert.Equal(300m, service.GetGZVipAllAmt("S12V2"));
            Assert.Equal("S12V2", service.GetGZCustomerCardId(payNo));
            Assert.Equal("1", service.GetGZCustomerFlow(payNo).Rows[0]["pay_status"].ToString());
            Assert.Single(Query("SELECT * FROM t_rm_payflow WHERE flow_no = @p", P("@p", payNo)).Rows);
            Assert.Single(Query("SELECT * FROM t_rm_gz_receive WHERE pay_no = @p", P("@p", payNo)).Rows);
        }

        [Fact]
        public void AGZCustomerIsStoredAndFound()
        {
            var service = new PosService();
            // The customer is found by a leading part of its phone number, 1391212.
            Assert.Equal(1, service.InsertGZCustomer(new t_rm_gzcustomer_temp { temp_cust_no = "S12K2", cust_name = "团购客户", branch_no = Branch, cust_tel = "13912120000" }));
            Assert.Equal("S12K2", service.GetGZCustomer("1391212").Rows[0]["temp_cust_no"].ToString().Trim());
        }

        [Fact]
        public void CardChangeMovesTheEncryptedBalanceToTheNewCard()
        {
            var vip = new RMVipInfoBll();
            // S12V3 holds 80.5 with 50 points and dec_num 10, and S12V4 holds 19.5 with 5 points;
            // both are type 1.
            Exec(@"INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, residual_amt, acc_num, dec_num, vip_end_date) VALUES ('S12V3', 'S12V3', '1', '0', @b, @r1, 50, 10, '2099-01-01');
                   INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, residual_amt, acc_num, vip_end_date) VALUES ('S12V4', 'S12V4', '1', '0', @b, @r2, 5, '2099-01-01');
                   INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, vip_end_date) VALUES ('S12V5', 'S12V5', '2', '0', @b, '2099-01-01')",
                P("@b", Branch), P("@r1", vip.Encrypt("80.5")), P("@r2", vip.Encrypt("19.5")));
            var service = new PosService();

            // Code 0 means the change went through.
            Assert.Equal(0, service.ChangeCard("S12V3", "S12V4", "S12O2", Branch));

            DataTable cards = Query("SELECT card_id, residual_amt, acc_num, card_status FROM t_rm_vip_info WHERE card_id IN ('S12V3', 'S12V4') ORDER BY card_id");
            // The old card is emptied and gets status 5. The new card holds 80.5 + 19.5 = 100 and
            // 45 points, which equals its own 5 plus 50 less 10.
            Assert.Equal(0m, vip.Decrypt(cards.Rows[0]["residual_amt"].ToString()));
            Assert.Equal("5", cards.Rows[0]["card_status"].ToString().Trim());
            Assert.Equal(100m, Convert.ToDecimal(vip.Decrypt(cards.Rows[1]["residual_amt"].ToString())));
            Assert.Equal(45m, Convert.ToDecimal(cards.Rows[1]["acc_num"]));
        }

        [Fact]
        public void AMissingNewCardIsOpenedWhenTheTillMayAddMembers()
        {
            // With pos_vip_newadd set to 1 and TradeVersions set to M, a missing new card is
            // opened. The finally block removes both settings so the refusal test still gets code
            // 4.
            Exec(@"INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, vip_end_date) VALUES ('S12V6', 'S12V6', '1', '0', @b, '2099-01-01');
                   DELETE FROM t_sys_system WHERE sys_var_id IN ('pos_vip_newadd', 'TradeVersions');
                   INSERT INTO t_sys_system (sys_var_id, sys_var_name, sys_var_value) VALUES ('pos_vip_newadd', 'pos_vip_newadd', '1');
                   INSERT INTO t_sys_system (sys_var_id, sys_var_name, sys_var_value) VALUES ('TradeVersions', 'TradeVersions', 'M')", P("@b", Branch));
            try
            {
                Assert.Equal(0, new PosService().ChangeCard("S12V6", "S12V9", "S12O2", Branch));
                DataTable card = Query("SELECT card_type, card_status FROM t_rm_vip_info WHERE card_id = 'S12V9'");
                // The opened card has type 1 and status 0.
                Assert.Equal("1|0", string.Join("|", card.Rows[0].ItemArray).Replace(" ", ""));
            }
            finally
            {
                Exec("DELETE FROM t_sys_system WHERE sys_var_id IN ('pos_vip_newadd', 'TradeVersions')");
            }
        }

        [Fact]
        public void CardChangeRefusesAMissingOldCardAChangedOneAndOtherTypes()
        {
            Exec(@"INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, vip_end_date) VALUES ('S12V6', 'S12V6', '1', '0', @b, '2099-01-01');
                   INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, vip_end_date) VALUES ('S12V7', 'S12V7', '1', '5', @b, '2099-01-01');
                   INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, vip_end_date) VALUES ('S12V8', 'S12V8', '2', '0', @b, '2099-01-01')",
                P("@b", Branch));
            var service = new PosService();

            // Refusal codes: 1 when the old card is missing, 3 when the old card already has
            // status 5, 4 when the new card is missing, 5 when the new card has status 5, and 7
            // when the new card is of another type.
            Assert.Equal(1, service.ChangeCard("S12VX", "S12V6", "S12O2", Branch));
            Assert.Equal(3, service.ChangeCard("S12V7", "S12V6", "S12O2", Branch));
            Assert.Equal(4, service.ChangeCard("S12V6", "S12VX", "S12O2", Branch));
            Assert.Equal(5, service.ChangeCard("S12V6", "S12V7", "S12O2", Branch));
            Assert.Equal(7, service.ChangeCard("S12V6", "S12V8", "S12O2", Branch));
        }

        [Fact]
        public void AScanAndGoOrderIsRefundableUntilSomethingIsReturned()
        {
            // S12R1 is in state 1 with 2 of S12G1 and 1 of S12G2, nothing returned yet; S12R2 is
            // in state 0.
            Exec(@"INSERT INTO t_rm_sorder_master (order_no, branch_no, order_state) VALUES ('S12R1', @b, '1');
                   INSERT INTO t_rm_sorder_detail (order_no, item_no, qty, price, ret_qty) VALUES ('S12R1', 'S12G1', 2, 5, 0);
                   INSERT INTO t_rm_sorder_detail (order_no, item_no, qty, price, ret_qty) VALUES ('S12R1', 'S12G2', 1, 5, 0);
                   INSERT INTO t_rm_sorder_master (order_no, branch_no, order_state) VALUES ('S12R2', @b, '0')", P("@b", Branch));
            var service = new PosService();

            // An empty string allows a full refund and "1" refuses it. S12R2 is refused because of
            // its state, and S12R1 is refused once any line has a ret_qty.
            Assert.Equal("", service.ScanShopingNeedRefundFull("S12R1"));
            Assert.Equal("1", service.ScanShopingNeedRefundFull("S12R2"));
            Exec("UPDATE t_rm_sorder_detail SET ret_qty = 1 WHERE order_no = 'S12R1' AND item_no = 'S12G2'");

            Assert.Equal("1", service.ScanShopingNeedRefundFull("S12R1"));
            // Per item, S12G1, with nothing returned, may still be refunded, while S12G2 may not.
            Assert.Equal("", service.ScanShopingNeedRefundPart("S12R1", "S12G1"));
            Assert.Equal("1", service.ScanShopingNeedRefundPart("S12R1", "S12G2"));
            // The refundable quantity is qty less ret_qty: 2 - 0 for S12G1 and 1 - 1 for S12G2. An
            // order in state 0 gives null.
            Assert.Equal("[{\"item_no\":\"S12G1\",\"refund_qty\":2.0000},{\"item_no\":\"S12G2\",\"refund_qty\":0.0000}]", service.ScanShopingBeforeRefundPart("{\"order_no\":\"S12R1\"}"));
            Assert.Null(service.ScanShopingBeforeRefundPart("{\"order_no\":\"S12R2\"}"));
            Assert.Equal(2, service.ScanShopingRefundOrder(Branch, "S12R1").Tables["SOrderDetail"].Rows.Count);
        }
    }
}
