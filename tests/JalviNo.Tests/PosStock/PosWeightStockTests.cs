/*
 * Drives PosService against seeded database rows and checks what the weighing-till calls return
 * and leave behind. The constructor clears and re-seeds the following: one item, S12I1; one
 * bundle, S12C1, made of two of that item; their stock at branch S12B1; two barcode batches; and a
 * member holding 100 points. Dispose clears them again. Every seeded key begins with S12, which is
 * what Cleanup's LIKE patterns match, so only this class's rows are touched. Results are read both
 * through the service's own stock readers and through direct queries.
 */
using System;
using System.Data;
using JalviNo.CalteNo.Common;
using JalviNo.Tests.Site;
using Newtonsoft.Json;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosStock
{
    /// <summary>
    /// The weighing till's jobs of PosService.Coupons: points exchange that moves stock, stock and barcode-batch reads,
    /// weighed-goods barcodes, and bundles.
    /// </summary>
    [Collection("Site")]
    public class PosWeightStockTests : IDisposable
    {
        /// <summary>
        /// Must match the branch_no of the seeded stock and batch rows for the reads below to find
        /// them.
        /// </summary>
        private const string Branch = "S12B1";

        public PosWeightStockTests()
        {
            SiteHarness.NoRequest();
            // Cleanup also runs before seeding, so rows left by an interrupted run don't clash
            // with the inserts.
            Cleanup();
            // Stock starts at 10 for the item and 5 for the bundle. Batch S12BC1 holds 4 and
            // expires a day after S12BC2, which holds 0. The combsplit row makes S12C1 a bundle of
            // 2 × S12I1.
            Exec(@"INSERT INTO t_bd_item_info (item_no, item_name, item_subno, sale_price) VALUES ('S12I1', N'散装花生', '91212', 20);
                   INSERT INTO t_bd_item_info (item_no, item_name, sale_price) VALUES ('S12C1', N'花生礼盒', 50);
                   INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty) VALUES ('S12B1', 'S12I1', 10);
                   INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty) VALUES ('S12B1', 'S12C1', 5);
                   INSERT INTO t_im_barcode_stock (branch_no, item_no, item_barcode, stock_qty, valid_date) VALUES ('S12B1', 'S12I1', 'S12BC1', 4, '2030-01-02');
                   INSERT INTO t_im_barcode_stock (branch_no, item_no, item_barcode, stock_qty, valid_date) VALUES ('S12B1', 'S12I1', 'S12BC2', 0, '2030-01-01');
                   INSERT INTO t_bd_item_combsplit (comb_item_no, item_no, item_qty) VALUES ('S12C1', 'S12I1', 2);
                   INSERT INTO t_rm_vip_info (card_id, card_no, card_type, acc_num) VALUES ('S12V1', 'S12V1', '1', 100)");
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            // Besides the seed, this removes the member's point, goods and payment flows that the
            // exchange test writes, keyed by card_id.
            Exec(@"DELETE FROM t_bd_item_info WHERE item_no LIKE 'S12%'; DELETE FROM t_im_branch_stock WHERE branch_no LIKE 'S12%';
                   DELETE FROM t_im_barcode_stock WHERE branch_no LIKE 'S12%'; DELETE FROM t_bd_item_combsplit WHERE comb_item_no LIKE 'S12%';
                   DELETE FROM t_rm_vip_info WHERE card_id LIKE 'S12%'; DELETE FROM t_rm_vip_acclist WHERE card_id LIKE 'S12%';
                   DELETE FROM t_rm_vip_goods_flow WHERE card_id LIKE 'S12%'; DELETE FROM t_rm_payflow WHERE card_id LIKE 'S12%'");
        }

        /// <summary>
        /// One goods line for S12I1, where qty is the amount exchanged and acc the points it costs.
        /// </summary>
        private static DataTable Goods(decimal qty, decimal acc)
        {
            var dt = new DataTable("goods");
            dt.Columns.Add("item_no");
            dt.Columns.Add("item_qty", typeof(decimal));
            dt.Columns.Add("acc_num", typeof(decimal));
            dt.Rows.Add("S12I1", qty, acc);
            return dt;
        }

        [Fact]
        public void PointsExchangeTakesGoodsAndTheirBundleLineOutOfStock()
        {
            var service = new PosService();
            // The bundle rows for S12I1 are passed into the exchange so the bundle's stock moves
            // with the item's.
            DataTable mainItems = service.GetAutoConvertMainItems(new[] { "S12I1" });
            string err = "";

            string json = service.InserGoodsFlowForWeightWithMoney(Goods(3, 30), mainItems, Branch, "S12V1", "S12O1", 30, "RMB", "S12F1", 5, "S12S1", "", "", ref err);

            Assert.True(JsonConvert.DeserializeObject<ExecuteResult>(json).Success, json);
            // Item stock is 10 − 3 = 7.
            Assert.Equal(7m, service.GetItemStockQtyForWeight(Branch, "S12I1"));
            // The bundle goes from 5 to −1, a drop of 6, matching the 3 units times the combsplit
            // item_qty of 2.
            Assert.Equal(-1m, service.GetItemStockQtyForWeight(Branch, "S12C1"));
            // The member's 100 points less the 30 of the exchange.
            Assert.Equal(70m, Convert.ToDecimal(Query("SELECT acc_num FROM t_rm_vip_info WHERE card_id = 'S12V1'").Rows[0][0]));
            // The payment row under flow S12F1 records the 5 passed to the call.
            Assert.Equal(5m, Convert.ToDecimal(Query("SELECT pay_amount FROM t_rm_payflow WHERE flow_no = 'S12F1'").Rows[0][0]));
        }

        /// <summary>
        /// Beyond the member's points nothing moves; the plain exchange decrypts the card number with the code's
        /// placeholder key, which DES refuses, so it ends in its own error path (an empty answer).
        /// </summary>
        [Fact]
        public void ExchangeBeyondThePointsOrWithTheCodesPlaceholderKeyLeavesStockAlone()
        {
            var service = new PosService();
            string err = "";

            // This asks for 200 points against the member's 100, with no main-item table; the call
            // fails and fills err.
            string json = service.InserGoodsFlowForWeightWithMoney(Goods(1, 200), null, Branch, "S12V1", "S12O1", 200, "RMB", "S12F1", 5, "", "", "", ref err);

            Assert.False(JsonConvert.DeserializeObject<ExecuteResult>(json).Success);
            Assert.Contains("积分不足", err);
            Assert.Equal(string.Empty, service.InserGoodsFlowForWeight(Goods(1, 1), null, Branch, "S12V1", "S12O1", 1, "", ref err));
            // Neither call moved stock or wrote a payment row for the member.
            Assert.Equal(10m, service.GetItemStockQtyForWeight(Branch, "S12I1"));
            Assert.Equal(0, Query("SELECT * FROM t_rm_payflow WHERE card_id = 'S12V1'").Rows.Count);
        }

        [Fact]
        public void AWeighedBarcodeIsDecodedToItemAndWeight()
        {
            // The item number is empty, so the row comes from the weighed-goods code alone.
            DataTable dt = new PosService().GetItemBarCodeInfoForWeight("", "2091212012503", Branch, false);

            Assert.Single(dt.Rows);
            Assert.Equal("S12I1", dt.Rows[0]["item_no"].ToString().Trim());
            // sale_money is 1.25 × sale_price 20 = 25.
            Assert.Equal(1.25m, (decimal)dt.Rows[0]["sale_qnty"]);
            Assert.Equal(25m, (decimal)dt.Rows[0]["sale_money"]);
            // The same code with 99999 where the first carries the item's subno 91212 matches no
            // item, so no rows come back.
            Assert.Equal(0, new PosService().GetItemBarCodeInfoForWeight("", "2099999012503", Branch, false).Rows.Count);
        }

        [Fact]
        public void AnOrdinaryBarcodeReadsTheBatchStock()
        {
            var service = new PosService();

            // Batch stock is read per barcode, unlike the branch-level stock read in the exchange
            // tests.
            Assert.Equal(4m, service.GetItemBarcodeStockQtyForWeight(Branch, "S12I1", "S12BC1"));
            // With the last flag false only S12BC1 comes back; S12BC2, which is left out, is the
            // batch holding 0.
            Assert.Equal(new[] { "S12BC1" }, Codes(service.GetItemBarCodeInfoForWeight("S12I1", "", Branch, false)));
            // This reader with true returns both batches, S12BC2 (valid 2030-01-01) before S12BC1
            // (valid 2030-01-02).
            Assert.Equal(new[] { "S12BC2", "S12BC1" }, Codes(service.GetItemBarCodeInfoValidDate("S12I1", "", Branch, true)));
            // Given a time on 2030-01-01, only S12BC2, whose valid_date is that day, is returned;
            // S12BC1's is the day after.
            Assert.Equal(new[] { "S12BC2" }, Codes(service.GetItemBarCodeInfoForWeightOfVildeDate("S12I1", new DateTime(2030, 1, 1, 15, 0, 0), Branch)));
        }

        private static string[] Codes(DataTable dt)
        {
            var codes = new string[dt.Rows.Count];
            // Trim drops any padding so the codes compare equal to the seeded strings.
            for (int i = 0; i < codes.Length; i++) codes[i] = dt.Rows[i]["item_barcode"].ToString().Trim();
            return codes;
        }

        [Fact]
        public void AnItemIsConvertedIntoItsBundle()
        {
            var service = new PosService();

            // S12I1 converts to the bundle whose combsplit lists it. S12C1 is listed as no
            // bundle's part, so converting it yields an empty string.
            Assert.Equal("S12C1", service.ItemConvert("S12I1"));
            Assert.Equal(string.Empty, service.ItemConvert("S12C1"));
            // Passing the bundle as well still gives one row, S12I1's, and its item_qty of 2 is
            // the combsplit quantity.
            DataTable main = service.GetAutoConvertMainItems(new[] { "S12I1", "S12C1" });
            Assert.Single(main.Rows);
            Assert.Equal(2m, Convert.ToDecimal(main.Rows[0]["item_qty"]));
        }
    }
}
