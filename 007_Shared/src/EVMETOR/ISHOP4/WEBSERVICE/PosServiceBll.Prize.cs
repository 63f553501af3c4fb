/*
 * Reads and updates online scratch-card prizes, lottery draws, online points-mall exchanges,
 * special stored-value slips and shopping-card records with parameterised SQL. Prize rows from
 * t_rm_online_prize pass through ToPrizes into DTOs. GetOnlinePrizeList supports polling: the
 * caller passes back the lastTime it last received. SavePrize and OLScoreUpdateStock group several
 * writes inside one InTransaction call. OLScoreUpdateStock also moves branch stock and deducts
 * member points. The remaining methods are filtered reads, and their optional text filters are
 * switched off by an empty string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalviNo.CalteNo.Application.WeiXin;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 线上刮刮卡（t_rm_online_prize，status 0未领 1已领）、抽奖记录（t_rm_lottery_flow）、线上积分商城兑换（t_rm_olscore_flow）、
    /// 特殊储值单（t_rm_vip_spec_sav）与购物卡（挂账）流水
    /// </summary>
    public partial class PosServiceBll
    {
        #region 线上刮刮卡与抽奖

        /// <summary>
        /// ToPrizes indexes every one of these columns, so a prize query that selects fewer columns
        /// would throw when its rows are mapped.
        /// </summary>
        private const string PrizeColumns = "flow_no, card_id, mobile, shop_id, prize_name, item_no, prize_qty, status, oper_date, get_date";

        private static List<RptOnlinePrizeDTO> ToPrizes(DataTable dt)
        {
            var list = new List<RptOnlinePrizeDTO>();
            // Rows are added in table order, so the returned list keeps the ORDER BY of the query
            // that produced the table.
            foreach (DataRow r in dt.Rows)
            {
                // Null oper_date and get_date become null instead of failing conversion; get_date
                // is filled only once SavePrize stamps the row as claimed.
                list.Add(new RptOnlinePrizeDTO
                {
                    flow_no = Str(r["flow_no"]), card_id = Str(r["card_id"]), mobile = Str(r["mobile"]), shop_id = Str(r["shop_id"]), prize_name = Str(r["prize_name"]),
                    item_no = Str(r["item_no"]), prize_qty = Dec(r["prize_qty"]), status = Str(r["status"]),
                    oper_date = r["oper_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["oper_date"]),
                    get_date = r["get_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["get_date"])
                });
            }
            return list;
        }

        /// <summary>lastTime之后的中奖记录；lastTime为其中最晚的时间（没有新记录时不变）</summary>
        public OnlineRewardDTO GetOnlinePrizeList(DateTime lastTime)
        {
            // The comparison is strict, so a row stamped exactly at lastTime is not returned again
            // on the next poll.
            List<RptOnlinePrizeDTO> prizes = ToPrizes(Query("SELECT " + PrizeColumns + " FROM t_rm_online_prize WHERE oper_date > @last ORDER BY oper_date", P("@last", lastTime)));
            DateTime last = lastTime;
            // Example: lastTime 10:00 with rows at 10:05 and 10:20 returns 10:20. With no new
            // rows, last stays 10:00 and the next poll covers the same window.
            foreach (RptOnlinePrizeDTO p in prizes) if (p.oper_date > last) last = p.oper_date.Value;
            return new OnlineRewardDTO { lastTime = last, prizes = prizes };
        }

        /// <summary>抽奖统计：每个奖项的中奖数与已领数（DrawInfo）</summary>
        public DataSet GetDrawInfo()
        {
            // COUNT gives every draw per prize name and the CASE sum counts only claimed ones. For
            // example, three rows with statuses 0, 1 and 1 give draw_count 3 and get_count 2.
            DataTable dt = Query("SELECT prize_name, COUNT(*) AS draw_count, SUM(CASE WHEN status = '1' THEN 1 ELSE 0 END) AS get_count FROM t_rm_online_prize GROUP BY prize_name ORDER BY prize_name");
            // The fixed table name lets a reader of the returned DataSet find the table by
            // "DrawInfo".
            dt.TableName = "DrawInfo";
            var ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>查询中奖记录：时间范围内，手机号、门店为空时不限</summary>
        public List<RptOnlinePrizeDTO> GetOnlinePrize(string startTime, string endTime, string mobile, string shopid)
        {
            // Both dates are cut to the day, and the upper bound is the midnight after endTime, so
            // the whole end day is included. A null mobile or shop becomes an empty string, which
            // makes its OR true and drops that filter.
            return ToPrizes(Query("SELECT " + PrizeColumns + " FROM t_rm_online_prize WHERE oper_date >= @start AND oper_date < DATEADD(day, 1, @end) " +
                "AND (@mobile = '' OR mobile = @mobile) AND (@shop = '' OR shop_id = @shop) ORDER BY oper_date",
                P("@start", Convert.ToDateTime(startTime).Date), P("@end", Convert.ToDateTime(endTime).Date), P("@mobile", mobile ?? string.Empty), P("@shop", shopid ?? string.Empty)));
        }

        /// <summary>领取奖项：全部未领时才一起领取，记下领取门店与时间</summary>
        public bool SavePrize(string shop_id, List<RptOnlinePrizeDTO> list, ref string message)
        {
            // error is set only by the loop below. The catch filter uses it to tell a claim
            // failure apart from other InvalidOperationExceptions, which still propagate to the
            // caller.
            string error = null;
            try
            {
                InTransaction((conn, trans) =>
                {
                    foreach (RptOnlinePrizeDTO p in list)
                    {
                        // The status = '0' condition makes an unknown or already claimed flow_no
                        // update zero rows, and that is what flags the failure.
                        if (Exec(conn, trans, "UPDATE t_rm_online_prize SET status = '1', get_date = GETDATE(), get_shop = @shop WHERE flow_no = @flow AND status = '0'",
                            P("@shop", shop_id), P("@flow", p.flow_no)) == 0)
                        {
                            error = "奖项[" + p.flow_no + "]不存在或已领取！";
                            // Throwing leaves the lambda at the first prize that cannot be
                            // claimed, so later prizes in the list are not attempted.
                            throw new InvalidOperationException(error);
                        }
                    }
                });
            }
            catch (InvalidOperationException) when (error != null)
            {
                // message is written only on failure; on success it keeps whatever value the
                // caller passed in.
                message = error;
                return false;
            }
            return true;
        }

        /// <summary>会员卡的抽奖记录（门店为空时不限）</summary>
        public DataTable GetLotteryHis(string startTime, string endTime, string cardNo, string branchNo)
        {
            // The card filter is always applied, while a null or empty branchNo removes the branch
            // filter; the day range works as in GetOnlinePrize.
            return Query("SELECT flow_no, card_id, branch_no, prize_name, item_no, loss_flag, oper_date FROM t_rm_lottery_flow WHERE oper_date >= @start AND oper_date < DATEADD(day, 1, @end) " +
                "AND card_id = @card AND (@branch = '' OR branch_no = @branch) ORDER BY oper_date",
                P("@start", Convert.ToDateTime(startTime).Date), P("@end", Convert.ToDateTime(endTime).Date), P("@card", cardNo), P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>刮刮卡奖品领取：这些抽奖流水标为已领（isLoss）或恢复未领</summary>
        public bool UpdateLotteryLoss(List<string> flow_nos, bool isLoss)
        {
            // The flag parameter is put into ps before ListParams receives the list, so the final
            // parameter array carries it along with whatever ListParams adds.
            var ps = new List<SqlParameter> { P("@flag", isLoss ? "1" : "0") };
            string names = ListParams(flow_nos, "f", ps);
            // A null from ListParams skips the UPDATE and yields false. Otherwise the result is
            // true only if at least one lottery row changed.
            return names != null && Exec("UPDATE t_rm_lottery_flow SET loss_flag = @flag WHERE flow_no IN (" + names + ")", ps.ToArray()) > 0;
        }

        #endregion

        #region 线上积分商城

        /// <summary>
        /// 线上积分兑换：olScoreItem（flow_no、item_no、item_barcode、qty）记入兑换流水，门店自提（!isSend）时扣门店库存，会员积分减adAcc
        /// </summary>
        public bool OLScoreUpdateStock(DataTable olScoreItem, bool isSend, string branchNo, string card_id, string operId, decimal adAcc)
        {
            // The flow inserts, stock moves and point changes all run inside this one
            // InTransaction call.
            InTransaction((conn, trans) =>
            {
                foreach (DataRow row in olScoreItem.Rows)
                {
                    // flow_no, item_no and qty are indexed directly and must exist in olScoreItem;
                    // only item_barcode goes through Col.
                    Exec(conn, trans, "INSERT INTO t_rm_olscore_flow (flow_no, card_id, item_no, item_barcode, qty, branch_no, send_flag, oper_id, oper_date) VALUES (@flow, @card, @item, @barcode, @qty, @branch, @send, @oper, GETDATE())",
                        P("@flow", Str(row["flow_no"])), P("@card", card_id), P("@item", Str(row["item_no"])), P("@barcode", Str(Col(row, "item_barcode"))), P("@qty", Dec(row["qty"])),
                        P("@branch", branchNo), P("@send", isSend ? "1" : "0"), P("@oper", operId));
                    // Only store pickup (isSend false) takes stock out. The quantity is negated,
                    // the price passed is 0, the type is "OL", and the exchange flow_no is the
                    // reference.
                    if (!isSend) MoveStock(conn, trans, branchNo, Str(row["item_no"]), -Dec(row["qty"]), 0m, Str(row["flow_no"]), "OL");
                }
                // A zero adAcc skips both the point deduction and its ledger row.
                if (adAcc != 0)
                {
                    Exec(conn, trans, "UPDATE t_rm_vip_info SET acc_num = ISNULL(acc_num, 0) - @acc WHERE card_id = @card", P("@acc", adAcc), P("@card", card_id));
                    // This INSERT runs after the UPDATE, so remain_acc copies the reduced acc_num.
                    // For example, 500 points less an adAcc of 120 records 380.
                    Exec(conn, trans, "INSERT INTO t_rm_vip_acclist (card_id, branch_no, db_flag, acc_num, remain_acc, oper_des, oper_type, oper_id, ope_date) " +
                        "SELECT card_id, @branch, '-', @acc, acc_num, @des, '2', @oper, GETDATE() FROM t_rm_vip_info WHERE card_id = @card",
                        P("@branch", branchNo), P("@acc", adAcc), P("@des", "线上积分兑换"), P("@oper", operId), P("@card", card_id));
                }
            });
            // The result is true whenever InTransaction returns; any failure can only reach the
            // caller as an exception.
            return true;
        }

        /// <summary>线上积分兑换流水中某商品的条码与数量</summary>
        public DataTable OLScoreItembarcode(string oLScoreFlowNo, string item_no)
        {
            return Query("SELECT flow_no, item_no, item_barcode, qty FROM t_rm_olscore_flow WHERE flow_no = @flow AND item_no = @item", P("@flow", oLScoreFlowNo), P("@item", item_no));
        }

        #endregion

        #region 特殊储值与购物卡

        /// <summary>
        /// Column list shared by the three reads of t_rm_vip_spec_sav below.
        /// </summary>
        private const string SpecSavColumns = "flow_id, flow_no, card_id, branch_no, sav_amt, pay_flag, com_flag, oper_id, oper_date, memo";

        /// <summary>会员的特殊储值单：isPay为已支付或未支付的（门店为空时不限）</summary>
        public DataTable GetSpecSavList(string cardId, bool isPay, string branchNo)
        {
            // isPay maps to pay_flag '1' and false to '0'; a null or empty branchNo drops the
            // branch filter.
            return Query("SELECT " + SpecSavColumns + " FROM t_rm_vip_spec_sav WHERE card_id = @card AND pay_flag = @pay AND (@branch = '' OR branch_no = @branch) ORDER BY flow_id",
                P("@card", cardId), P("@pay", isPay ? "1" : "0"), P("@branch", branchNo ?? string.Empty));
        }

        /// <summary>可冲正的特殊储值单：已支付、未冲正</summary>
        public DataTable GetReversibleSavList(string cardId)
        {
            // A null com_flag counts as '0', so only slips explicitly marked 'R' are left out.
            return Query("SELECT " + SpecSavColumns + " FROM t_rm_vip_spec_sav WHERE card_id = @card AND pay_flag = '1' AND ISNULL(com_flag, '0') <> 'R' ORDER BY flow_id", P("@card", cardId));
        }

        /// <summary>单条特殊储值单</summary>
        public DataTable GetSpecSav(decimal flowId)
        {
            // flowId is cast to int, which drops any fractional part before the lookup.
            return Query("SELECT " + SpecSavColumns + " FROM t_rm_vip_spec_sav WHERE flow_id = @id", P("@id", (int)flowId));
        }

        /// <summary>多条特殊储值单（逗号分隔的特储流水）</summary>
        public DataTable GetSpecSavByFlowNo(string specSavFlowIds)
        {
            var ps = new List<SqlParameter>();
            var names = new List<string>();
            // Null input becomes an empty string, which splits into a single empty token that
            // fails to parse.
            foreach (string id in (specSavFlowIds ?? string.Empty).Split(','))
            {
                int n;
                // Spaces and surrounding single quotes are stripped and non-numeric tokens are
                // skipped. For example, "12, '13',x" yields the ids 12 and 13.
                if (!int.TryParse(id.Trim().Trim('\''), out n)) continue;
                // Names follow the count (@i0, @i1, …), so each parsed id gets its own parameter.
                names.Add("@i" + names.Count);
                ps.Add(P(names[names.Count - 1], n));
            }
            // With no valid id the clause becomes IN (NULL), which matches no row instead of
            // producing an empty IN list.
            if (names.Count == 0) names.Add("NULL");
            return Query("SELECT " + SpecSavColumns + " FROM t_rm_vip_spec_sav WHERE flow_id IN (" + string.Join(",", names) + ") ORDER BY flow_id", ps.ToArray());
        }

        /// <summary>特殊储值单的付款（sell_way S，金额为正）</summary>
        public DataTable GetSpecSavPayFlow(string flowNo)
        {
            // Payments and refunds of a slip share flow_no and sell_way 'S' and are told apart
            // only by the sign of pay_amount; com_no orders the lines.
            return Query("SELECT flow_no, card_id, pay_way, pay_amount, branch_no, oper_id, oper_date FROM t_rm_payflow WHERE flow_no = @flow AND sell_way = 'S' AND pay_amount > 0 ORDER BY com_no",
                P("@flow", flowNo));
        }

        /// <summary>特殊储值单的退款（sell_way S，金额为负）</summary>
        public DataTable GetReturnSpecSavPayFlow(string flowNo)
        {
            return Query("SELECT flow_no, card_id, pay_way, pay_amount, branch_no, oper_id, oper_date FROM t_rm_payflow WHERE flow_no = @flow AND sell_way = 'S' AND pay_amount < 0 ORDER BY com_no",
                P("@flow", flowNo));
        }

        /// <summary>购物卡（挂账）交易流水（逗号分隔的流水号）</summary>
        public DataTable GetGZSaleFlow(string flowNos)
        {
            var ps = new List<SqlParameter>();
            string names = InList(flowNos, "f", ps);
            // Uses the same IN (NULL) fallback as GetSpecSavByFlowNo when InList produces no
            // names.
            if (names.Length == 0) names = "NULL";
            return Query("SELECT pay_no, branch_no, flow_no, cust_no, cust_name, card_id, card_no, pay_amt, pay_status, oper_id, oper_date, memo FROM t_rm_gzcustomer " +
                "WHERE flow_no IN (" + names + ") ORDER BY flow_no", ps.ToArray());
        }

        #endregion
    }
}
