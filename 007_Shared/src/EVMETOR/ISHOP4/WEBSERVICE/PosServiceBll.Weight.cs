/*
 * Serves weighed-goods checkout: per-barcode batch stock with prices, decoding scale barcodes into
 * item, weight and amount, stock totals, bundle parent lookup, and redeeming member points for
 * goods. The batch queries share BarcodeStockSql, which ends partway through its WHERE clause so
 * each caller can append its own filters and ORDER BY. Point redemption runs inside one
 * InTransaction. A conditional points deduction gates all further steps. Then come the points log,
 * one goods-flow line and stock decrement per item (plus one per bundle item found in mainItems),
 * and an optional cash pay line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 称重收银：商品条码批次库存（t_im_barcode_stock）、称重条码、门店库存与捆绑商品（t_bd_item_combsplit）
    /// </summary>
    public partial class PosServiceBll
    {
        /// <summary>
        /// The branch stock price replaces the item master price when the branch has a row with a
        /// non-null sale_price. The trailing space lets callers append "AND ..." directly.
        /// </summary>
        private const string BarcodeStockSql = "SELECT b.branch_no, b.item_no, i.item_name, i.item_subno, b.item_barcode, b.stock_qty, b.produce_date, b.valid_date, " +
            "ISNULL(s.sale_price, i.sale_price) AS sale_price FROM t_im_barcode_stock b JOIN t_bd_item_info i ON i.item_no = b.item_no " +
            "LEFT JOIN t_im_branch_stock s ON s.branch_no = b.branch_no AND s.item_no = b.item_no WHERE b.branch_no = @branch AND b.item_no = @item ";

        /// <summary>商品在门店的条码批次库存；itemBarCode不为空时只取此条码；blEmpty时含零库存的批次</summary>
        public DataTable GetItemBarCodeInfo(string itemNo, string itemBarCode, string branchNo, bool blEmpty)
        {
            // An empty or null itemBarCode turns the barcode filter off. With blEmpty false, only
            // batches with positive stock are returned.
            return Query(BarcodeStockSql + "AND (@barcode = '' OR b.item_barcode = @barcode) AND (@empty = 1 OR b.stock_qty > 0) ORDER BY b.item_barcode",
                P("@branch", branchNo), P("@item", itemNo), P("@barcode", itemBarCode ?? ""), P("@empty", blEmpty ? 1 : 0));
        }

        /// <summary>同GetItemBarCodeInfo，按失效日期先后（先到期的先出）</summary>
        public DataTable GetItemBarCodeInfoValidDate(string itemNo, string itemBarCode, string branchNo, bool blEmpty)
        {
            // Earliest valid_date comes first, with the barcode as tie-breaker; SQL Server sorts
            // batches with a NULL valid_date first in ascending order.
            return Query(BarcodeStockSql + "AND (@barcode = '' OR b.item_barcode = @barcode) AND (@empty = 1 OR b.stock_qty > 0) ORDER BY b.valid_date, b.item_barcode",
                P("@branch", branchNo), P("@item", itemNo), P("@barcode", itemBarCode ?? ""), P("@empty", blEmpty ? 1 : 0));
        }

        /// <summary>
        /// 称重条码（2开头的13位：2位标志+5位货号+5位重量(克)+校验位；18位：2位标志+5位货号+5位金额(分)+5位重量(克)+校验位）
        /// 解出货号对应的商品与重量（sale_qnty，千克）；不是称重条码时同GetItemBarCodeInfo
        /// </summary>
        public DataTable GetItemBarCodeInfoForWeight(string itemNo, string itemBarCode, string branchNo, bool blEmpty)
        {
            string code = (itemBarCode ?? string.Empty).Trim();
            // A code counts as weighed only when it starts with "2", has 13 or 18 characters and
            // is all digits. Anything else, including null, goes to the plain barcode query with
            // the untrimmed value.
            bool weighed = code.StartsWith("2") && (code.Length == 13 || code.Length == 18) && IsDigits(code);
            if (!weighed)
            {
                return GetItemBarCodeInfo(itemNo, itemBarCode, branchNo, blEmpty);
            }
            // The weight is the five digits at index 7 (13-digit codes) or 12 (18-digit codes),
            // read as grams. Example: "2012345012503" gives subno "12345" and "01250", which is
            // 1.25 kg.
            decimal weight = Convert.ToDecimal(code.Substring(code.Length == 13 ? 7 : 12, 5)) / 1000m;
            // Items are matched on item_subno taken from characters 2–6 of the code, not on
            // itemNo. No match yields an empty table, and several matches yield one row each.
            // Stock and price come from the branch row when one exists.
            DataTable dt = Query("SELECT i.item_no, i.item_name, i.item_subno, ISNULL(s.stock_qty, 0) AS stock_qty, " +
                "ISNULL(s.sale_price, i.sale_price) AS sale_price FROM t_bd_item_info i LEFT JOIN t_im_branch_stock s ON s.item_no = i.item_no AND s.branch_no = @branch " +
                "WHERE i.item_subno = @sub", P("@branch", branchNo ?? ""), P("@sub", code.Substring(2, 5)));
            // The added columns let each item row also carry the branch, the scanned code, the
            // quantity and the amount.
            dt.Columns.Add("branch_no", typeof(string));
            dt.Columns.Add("item_barcode", typeof(string));
            dt.Columns.Add("sale_qnty", typeof(decimal));
            dt.Columns.Add("sale_money", typeof(decimal));
            foreach (DataRow row in dt.Rows)
            {
                row["branch_no"] = branchNo;
                row["item_barcode"] = code;
                row["sale_qnty"] = weight;
                // 18-digit codes carry the amount in cents at index 7, so "01599" becomes 15.99.
                // For 13-digit codes the amount is computed here: 1.25 kg at 12.80 gives 16.00,
                // rounded to 2 places.
                row["sale_money"] = code.Length == 18 ? Convert.ToDecimal(code.Substring(7, 5)) / 100m : Math.Round(weight * Dec(row["sale_price"]), 2);
            }
            return dt;
        }

        private static bool IsDigits(string s)
        {
            // Accepts only '0' to '9', so the Substring values parsed above contain plain digits.
            foreach (char c in s) if (c < '0' || c > '9') return false;
            return true;
        }

        /// <summary>商品在门店按生产日期的批次</summary>
        public DataTable GetItemBarCodeInfoForWeightOfproduceDate(string itemNo, DateTime produceDate, string branchNo)
        {
            // The half-open range from the day to the next day matches any time on produceDate.
            return Query(BarcodeStockSql + "AND b.produce_date >= @day AND b.produce_date < @next ORDER BY b.item_barcode",
                P("@branch", branchNo), P("@item", itemNo), P("@day", produceDate.Date), P("@next", produceDate.Date.AddDays(1)));
        }

        /// <summary>商品在门店按失效日期的批次</summary>
        public DataTable GetItemBarCodeInfoForWeightOfvalidDate(string itemNo, DateTime validDate, string branchNo)
        {
            return Query(BarcodeStockSql + "AND b.valid_date >= @day AND b.valid_date < @next ORDER BY b.item_barcode",
                P("@branch", branchNo), P("@item", itemNo), P("@day", validDate.Date), P("@next", validDate.Date.AddDays(1)));
        }

        /// <summary>商品在门店的库存数量</summary>
        public decimal GetItemStockQtyForWeight(string branchNo, string itemNo)
        {
            // Sums every branch stock row for the branch and item, and returns 0 when there are
            // none.
            return Dec(Scalar("SELECT ISNULL(SUM(stock_qty), 0) FROM t_im_branch_stock WHERE branch_no = @branch AND item_no = @item", P("@branch", branchNo), P("@item", itemNo)));
        }

        /// <summary>商品某条码在门店的批次库存数量</summary>
        public decimal GetItemBarcodeStockQtyForWeight(string branchNo, string itemNo, string barcode)
        {
            return Dec(Scalar("SELECT ISNULL(SUM(stock_qty), 0) FROM t_im_barcode_stock WHERE branch_no = @branch AND item_no = @item AND item_barcode = @barcode",
                P("@branch", branchNo), P("@item", itemNo), P("@barcode", barcode)));
        }

        /// <summary>捆绑替换：以itemNo为组成商品的上层捆绑商品编号；没有时为空</summary>
        public string ItemConvert(string itemNo)
        {
            // When an item belongs to several bundles, the lowest comb_item_no is taken. No row
            // gives an empty string through Str.
            return Str(Scalar("SELECT TOP 1 comb_item_no FROM t_bd_item_combsplit WHERE item_no = @item ORDER BY comb_item_no", P("@item", itemNo)));
        }

        /// <summary>
        /// 称重收银的积分兑换商品：扣会员积分adAcc、记积分流水，每行商品（item_no、item_qty、acc_num）记兑换流水并减门店库存；
        /// mainItems中的单品（item_no→comb_item_no，item_no#comb_item_no→每份数量）另带出其捆绑商品行。积分不足时不成功，errorMsg为原因
        /// </summary>
        public ExecuteResult InserGoodsFlowForWeight(string tradeVersions, DataTable dtVipGood, Dictionary<string, string> mainItems, string branchNo, string card_id,
            string operId, decimal adAcc, string memo, ref string errorMsg)
        {
            // Points-only redemption: the cash arguments are passed empty or zero, so no pay flow
            // row is written.
            return InserGoodsFlowForWeightWithMoney(tradeVersions, dtVipGood, mainItems, branchNo, card_id, operId, adAcc, string.Empty, string.Empty, 0m, string.Empty, memo, string.Empty, ref errorMsg);
        }

        /// <summary>同InserGoodsFlowForWeight，另把现金部分cashAmt（付款方式payType）记入收款流水payFlowno，营业员saleId</summary>
        public ExecuteResult InserGoodsFlowForWeightWithMoney(string tradeVersions, DataTable dtVipGood, Dictionary<string, string> mainItems, string branchNo, string card_id,
            string operId, decimal adAcc, string payType, string payFlowno, decimal cashAmt, string saleId, string memo, string checkdata, ref string errorMsg)
        {
            // ok is set only at the end of the delegate, so it stays false when the points
            // deduction matches no row.
            bool ok = false;
            InTransaction((conn, trans) =>
            {
                // The balance check and the deduction are one UPDATE, and a NULL acc_num counts as
                // 0. If no row changes (unknown card or too few points), the delegate returns,
                // nothing else is written and the empty transaction is still committed.
                if (Exec(conn, trans, "UPDATE t_rm_vip_info SET acc_num = acc_num - @acc WHERE card_id = @card AND ISNULL(acc_num, 0) >= @acc", P("@acc", adAcc), P("@card", card_id)) == 0) return;
                // Runs after the deduction, so remain_acc records the balance already reduced by
                // adAcc.
                Exec(conn, trans, "INSERT INTO t_rm_vip_acclist (card_id, card_no, card_type, branch_no, db_flag, acc_num, remain_acc, oper_des, oper_type, oper_id, ope_date) " +
                    "SELECT card_id, card_no, card_type, @branch, '-', @acc, acc_num, @des, 'G', @oper, GETDATE() FROM t_rm_vip_info WHERE card_id = @card",
                    P("@branch", branchNo), P("@acc", adAcc), P("@des", string.IsNullOrEmpty(memo) ? "积分兑换商品" : memo), P("@oper", operId), P("@card", card_id));
                foreach (DataRow row in dtVipGood.Rows)
                {
                    string item = Str(row["item_no"]);
                    decimal qty = Dec(row["item_qty"]);
                    // Each line logs the row's own acc_num; the total deducted is adAcc, not the
                    // sum of these values.
                    InsertGoodsFlowLine(conn, trans, card_id, branchNo, item, qty, Dec(row["acc_num"]), operId);
                    string comb;
                    // mainItems holds two kinds of keys: item → bundle item, and "item#bundle" →
                    // quantity per unit. Example: 3 of A with A→K and A#K→"2" logs 6 of K at 0
                    // points and takes 6 off K's stock.
                    if (mainItems != null && mainItems.TryGetValue(item, out comb) && !string.IsNullOrEmpty(comb))
                    {
                        string per;
                        mainItems.TryGetValue(item + "#" + comb, out per);
                        // When the per-unit entry is missing, per stays null and is passed to
                        // SIConverter.TryDec together with 1m.
                        InsertGoodsFlowLine(conn, trans, card_id, branchNo, comb, qty * SIConverter.TryDec(per, 1m), 0m, operId);
                    }
                }
                // A zero cashAmt writes no pay line; otherwise cashAmt goes into both pay_amount
                // and sale_amount.
                if (cashAmt != 0m)
                {
                    Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, pay_way, pay_amount, sale_amount, branch_no, oper_id, sale_man, memo, oper_date) " +
                        "VALUES (@flow, @card, 'A', @way, @amt, @amt, @branch, @oper, @sale, @memo, GETDATE())",
                        P("@flow", payFlowno), P("@card", card_id), P("@way", payType), P("@amt", cashAmt), P("@branch", branchNo), P("@oper", operId), P("@sale", saleId ?? ""), P("@memo", memo ?? ""));
                }
                ok = true;
            });
            // Any false outcome is reported as insufficient points and overwrites the incoming
            // errorMsg.
            if (!ok) errorMsg = "会员[" + card_id + "]积分不足！";
            return ExecuteResult.Excute(ok, ok ? string.Empty : errorMsg);
        }

        private static void InsertGoodsFlowLine(SqlConnection conn, SqlTransaction trans, string cardId, string branchNo, string itemNo, decimal qty, decimal acc, string operId)
        {
            // Writes the goods-flow line and lowers branch stock inside the caller's transaction.
            // If no branch stock row exists, the UPDATE changes nothing and no stock row is
            // created.
            Exec(conn, trans, "INSERT INTO t_rm_vip_goods_flow (card_id, branch_no, item_no, item_qty, acc_num, oper_id, oper_date) VALUES (@card, @branch, @item, @qty, @acc, @oper, GETDATE())",
                P("@card", cardId), P("@branch", branchNo), P("@item", itemNo), P("@qty", qty), P("@acc", acc), P("@oper", operId));
            Exec(conn, trans, "UPDATE t_im_branch_stock SET stock_qty = ISNULL(stock_qty, 0) - @qty WHERE branch_no = @branch AND item_no = @item",
                P("@qty", qty), P("@branch", branchNo), P("@item", itemNo));
        }
    }
}
