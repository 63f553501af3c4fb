/*
 * Serves a point-of-sale back end with parameterised SQL for five areas: store gift orders and
 * scan-and-go refunds, stored-value (GZ) payment flows and their customers, the store-closed flag,
 * member gifts with cumulative spend-and-get campaigns, and multi-tier points lookups. Each method
 * runs its own statements through the shared Query, Scalar and Exec helpers, while multi-step
 * writes go through InTransaction on one connection and transaction. GZ flows follow an order:
 * GetGZCustomerNo yields a pay_no, InsertGZFlow stores the flow unpaid, then UpdateGZFlow marks it
 * paid and writes its payment rows. Several methods take delimited strings (comma, '&' and '|')
 * and parse them before querying.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using EVMETOR.ISHOP4.WEBSERVICE.Model.Account.ChargeAccount;
using JalviNo.CalteNo.Application.Core;
using Newtonsoft.Json;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 门店订单与扫码购退货、购物卡（GZ）流水与客户、关店、会员赠品与累计满赠、多积分查询
    /// </summary>
    public partial class PosServiceBll
    {
        #region 门店订单

        /// <summary>礼品订单改为给定状态（完成赠送）；单不存在时为false</summary>
        public bool DealGiftOrder(string orderNo, string order_status)
        {
            // The caller gets true only when the update touched at least one row, so an unknown
            // sheet number returns false rather than throwing.
            return Exec("UPDATE t_rm_giftorder_master SET order_state = @state WHERE sheet_no = @sheet", P("@state", order_status), P("@sheet", orderNo)) > 0;
        }

        /// <summary>扫码购订单能否整单退货：未核销（状态不为1）或已有退货时为"1"，可以退时为空</summary>
        public string ScanShopingNeedRefundFull(string orderNo)
        {
            // Counts master rows that are verified (state '1') and have no detail line with a
            // positive returned quantity; a NULL ret_qty is treated as zero.
            int ok = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_sorder_master m WHERE m.order_no = @order AND m.order_state = '1' " +
                "AND NOT EXISTS (SELECT 1 FROM t_rm_sorder_detail d WHERE d.order_no = m.order_no AND ISNULL(d.ret_qty, 0) > 0)", P("@order", orderNo)));
            // An empty string means the whole order may be refunded; "1" covers a missing order,
            // an unverified order, or one with any earlier return.
            return ok > 0 ? string.Empty : "1";
        }

        /// <summary>扫码购订单中的商品（逗号分隔的商品编号）能否退货：订单未核销、商品不在单中或已退完时为"1"，可以退时为空</summary>
        public string ScanShopingNeedRefundPart(string orderNo, string refundDto)
        {
            // Holds one row per item of a verified order with its remaining quantity, so an
            // unknown or unverified order gives no rows.
            DataTable dt = RefundableItems(orderNo);
            // Entries are trimmed and blank ones skipped, so "A, ,B" checks only A and B.
            foreach (string item in (refundDto ?? string.Empty).Split(',').Select(i => i.Trim()).Where(i => i.Length > 0))
            {
                // Each requested item must appear with a remaining quantity above zero. With qty 3
                // and ret_qty 3 the remainder is 0, so that item blocks the refund.
                if (!dt.Rows.Cast<DataRow>().Any(r => Str(r["item_no"]) == item && Dec(r["refund_qty"]) > 0)) return "1";
            }
            // Reached when every listed item passed, or the list was empty; then the answer rests
            // only on whether the order has any refundable lines.
            return dt.Rows.Count > 0 ? string.Empty : "1";
        }

        /// <summary>退货前取扫码购订单各商品还可退的数量：dtoStr为{"order_no":...}，Data为[{item_no, refund_qty}]的JSON</summary>
        public Result<string> ScanShopingBeforeRefundPart(string dtoStr)
        {
            var result = new Result<string>();
            // A null input is read as "{}", and a JSON null literal deserialises to null and is
            // replaced by an empty dictionary, so a missing order_no leads to the not-found error
            // below.
            var dto = JsonConvert.DeserializeObject<Dictionary<string, string>>(dtoStr ?? "{}") ?? new Dictionary<string, string>();
            string orderNo;
            dto.TryGetValue("order_no", out orderNo);
            DataTable dt = RefundableItems(orderNo ?? string.Empty);
            if (dt.Rows.Count == 0) return result.SetError("订单[" + orderNo + "]不存在或未核销！");
            // Remaining quantities are serialised as an array of {item_no, refund_qty} objects in
            // item order.
            return result.SetData(JsonConvert.SerializeObject(dt.Rows.Cast<DataRow>().Select(r => new { item_no = Str(r["item_no"]), refund_qty = Dec(r["refund_qty"]) })));
        }

        private static DataTable RefundableItems(string orderNo)
        {
            // The remaining quantity is qty minus returned quantity, so 5 sold with 2 returned
            // gives 3. Lines that are fully returned still appear with 0.
            return Query("SELECT d.item_no, d.qty - ISNULL(d.ret_qty, 0) AS refund_qty FROM t_rm_sorder_detail d JOIN t_rm_sorder_master m ON m.order_no = d.order_no " +
                "WHERE m.order_no = @order AND m.order_state = '1' ORDER BY d.item_no", P("@order", orderNo));
        }

        /// <summary>门店可退货的（已核销的）扫码购订单：SOrder与SOrderDetail（带已退数量）；where不为空时只取此单号</summary>
        public DataSet ScanShopingRefundOrder(string branchNo, string where)
        {
            var ds = new DataSet();
            // An empty key disables the order filter and returns every verified order of the
            // branch.
            DataTable master = Query("SELECT order_no, branch_no, shopid, openid, tot_amt, order_state, oper_id, oper_date FROM t_rm_sorder_master " +
                "WHERE branch_no = @branch AND order_state = '1' AND (@key = '' OR order_no = @key) ORDER BY oper_date", P("@branch", branchNo), P("@key", where ?? ""));
            master.TableName = "SOrder";
            // The detail query uses the same branch, state and key filters as the master, so every
            // detail row belongs to a returned master row. The item name comes from a left join
            // and may be NULL.
            DataTable detail = Query("SELECT d.order_no, d.item_no, i.item_name, d.qty, d.price, ISNULL(d.ret_qty, 0) AS ret_qty FROM t_rm_sorder_detail d " +
                "JOIN t_rm_sorder_master m ON m.order_no = d.order_no LEFT JOIN t_bd_item_info i ON i.item_no = d.item_no " +
                "WHERE m.branch_no = @branch AND m.order_state = '1' AND (@key = '' OR m.order_no = @key) ORDER BY d.order_no, d.item_no", P("@branch", branchNo), P("@key", where ?? ""));
            detail.TableName = "SOrderDetail";
            ds.Tables.Add(master);
            ds.Tables.Add(detail);
            return ds;
        }

        #endregion

        #region 购物卡（GZ）

        /// <summary>
        /// Shared by the two flow queries so both return identical columns.
        /// </summary>
        private const string GzFlowColumns = "pay_no, branch_no, flow_no, cust_no, cust_name, card_id, card_no, pay_amt, pay_status, oper_id, oper_date, pay_oper, pay_date, memo";

        /// <summary>记一条购物卡交易流水（未付，pay_status 0），返回记下的行数</summary>
        public int InsertGZFlow(t_rm_gzcustomer gz)
        {
            // Each new flow starts with pay_status '0' and no pay_oper or pay_date, which is the
            // state UpdateGZFlow requires before it will record payment.
            return Exec("INSERT INTO t_rm_gzcustomer (pay_no, branch_no, flow_no, cust_no, cust_name, card_id, card_no, pay_amt, pay_status, oper_id, oper_date, memo) " +
                "VALUES (@pay, @branch, @flow, @cust, @name, @card, @no, @amt, '0', @oper, GETDATE(), @memo)",
                P("@pay", gz.pay_no), P("@branch", gz.branch_no), P("@flow", gz.flow_no), P("@cust", gz.cust_no), P("@name", gz.cust_name), P("@card", gz.card_id),
                P("@no", gz.card_no), P("@amt", gz.pay_amt), P("@oper", gz.oper_id), P("@memo", gz.memo));
        }

        /// <summary>
        /// 购物卡流水付款：流水改为已付（pay_status 1）并记付款人与时间，dtGzPay的每行（pay_way、pay_amount）记收款流水，
        /// 挂账客户的收款（flows）记入t_rm_gz_receive。流水不存在或已付时为0
        /// </summary>
        public int UpdateGZFlow(string pay_no, DataTable dtGzPay, string oper_id, List<ReceiveAccountFlow> flows)
        {
            int rows = 0;
            InTransaction((conn, trans) =>
            {
                // The pay_status = '0' condition makes payment one-shot: a second call for the
                // same pay_no updates no rows and writes nothing more.
                rows = Exec(conn, trans, "UPDATE t_rm_gzcustomer SET pay_status = '1', pay_oper = @oper, pay_date = GETDATE() WHERE pay_no = @pay AND pay_status = '0'",
                    P("@oper", oper_id), P("@pay", pay_no));
                // Returning here skips both insert loops, so payment rows are written only for a
                // flow that was actually switched to paid.
                if (rows == 0) return;
                foreach (DataRow row in (dtGzPay ?? new DataTable()).Rows)
                {
                    // card_id and branch_no are copied from the flow row itself. pay_amount and
                    // sale_amount both receive the row's amount, and sell_way is the literal 'G'.
                    Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, pay_way, pay_amount, sale_amount, branch_no, oper_id, oper_date) " +
                        "SELECT pay_no, card_id, 'G', @way, @amt, @amt, branch_no, @oper, GETDATE() FROM t_rm_gzcustomer WHERE pay_no = @pay",
                        P("@way", Str(Col(row, "pay_way"))), P("@amt", Dec(Col(row, "pay_amount"))), P("@oper", oper_id), P("@pay", pay_no));
                }
                // A null payment table or flow list is treated as empty, so the flow is still
                // marked paid with no detail rows.
                foreach (ReceiveAccountFlow f in flows ?? new List<ReceiveAccountFlow>())
                {
                    Exec(conn, trans, "INSERT INTO t_rm_gz_receive (pay_no, cust_no, branch_no, receive_amt, memo, oper_id, oper_date) VALUES (@pay, @cust, @branch, @amt, @memo, @oper, GETDATE())",
                        P("@pay", pay_no), P("@cust", f.cust_no), P("@branch", f.branch_no), P("@amt", f.receive_amt), P("@memo", f.memo ?? ""), P("@oper", oper_id));
                }
            });
            return rows;
        }

        /// <summary>记一个POS新建的购物卡客户（备用表），返回记下的行数</summary>
        public int InsertGZCustomer(t_rm_gzcustomer_temp c)
        {
            return Exec("INSERT INTO t_rm_gzcustomer_temp (temp_cust_no, cust_name, branch_no, cust_man, cust_tel, cust_addr, cust_other1, cust_other2, oper_date) " +
                "VALUES (@no, @name, @branch, @man, @tel, @addr, @o1, @o2, GETDATE())",
                P("@no", c.temp_cust_no), P("@name", c.cust_name), P("@branch", c.branch_no), P("@man", c.cust_man), P("@tel", c.cust_tel), P("@addr", c.cust_addr),
                P("@o1", c.cust_other1), P("@o2", c.cust_other2));
        }

        /// <summary>购物卡客户：strWhere为客户编号、名称或电话中的关键字，空时全部</summary>
        public DataTable GetGZCustomer(string strWhere)
        {
            // An empty key matches all customers. Otherwise the key is a substring match on
            // number, name or phone, so "13" matches any phone containing 13.
            DataTable dt = Query("SELECT temp_cust_no, cust_name, branch_no, cust_man, cust_tel, cust_addr, cust_other1, cust_other2 FROM t_rm_gzcustomer_temp " +
                "WHERE @key = '' OR temp_cust_no LIKE '%' + @key + '%' OR cust_name LIKE '%' + @key + '%' OR cust_tel LIKE '%' + @key + '%' ORDER BY temp_cust_no", P("@key", strWhere ?? ""));
            dt.TableName = "GetGZCustomer";
            return dt;
        }

        /// <summary>门店新的购物卡流水号：GZ+门店+yyMMdd+4位序号</summary>
        public string GetGZCustomerNo(string strBranch)
        {
            string no = string.Empty;
            // Runs inside a transaction only to read the current maximum. No row is written, so
            // two calls made before an insert return the same number.
            InTransaction((conn, trans) => no = NextPayNo(conn, trans, strBranch));
            return no;
        }

        private static string NextPayNo(SqlConnection conn, SqlTransaction trans, string branchNo)
        {
            // The prefix depends on the branch and the current local date, so the sequence
            // restarts at 0001 for each branch each day.
            string prefix = "GZ" + branchNo + DateTime.Now.ToString("yyMMdd");
            string last = Str(Scalar(conn, trans, "SELECT MAX(pay_no) FROM t_rm_gzcustomer WHERE pay_no LIKE @prefix + '%'", P("@prefix", prefix)));
            int seq = 0;
            // The suffix after the prefix is parsed as the last sequence number. If nothing is
            // found or it doesn't parse, seq stays 0. For example, prefix P with max P0007 gives
            // P0008; after P9999 the suffix becomes five digits.
            if (last.Length > prefix.Length) int.TryParse(last.Substring(prefix.Length), out seq);
            return prefix + (seq + 1).ToString("0000");
        }

        /// <summary>购物卡交易流水：strWhere为流水号、小票号、客户编号或会员卡号，空时全部</summary>
        public DataTable GetGZCustomerFlow(string strWhere)
        {
            // Exact match on any of four columns; an empty key returns every flow.
            DataTable dt = Query("SELECT " + GzFlowColumns + " FROM t_rm_gzcustomer WHERE @key = '' OR pay_no = @key OR flow_no = @key OR cust_no = @key OR card_id = @key ORDER BY pay_no",
                P("@key", strWhere ?? ""));
            dt.TableName = "GetGZCustomerFlow";
            return dt;
        }

        /// <summary>购物卡撤销（冲红，金额为负）的流水，条件同GetGZCustomerFlow</summary>
        public DataTable GetGZHCustomer(string strWhere)
        {
            // Only negative amounts are returned, and the key filter is bracketed so it can't
            // bypass the pay_amt condition.
            DataTable dt = Query("SELECT " + GzFlowColumns + " FROM t_rm_gzcustomer WHERE pay_amt < 0 AND (@key = '' OR pay_no = @key OR flow_no = @key OR cust_no = @key OR card_id = @key) ORDER BY pay_no",
                P("@key", strWhere ?? ""));
            dt.TableName = "GetGZHCustomer";
            return dt;
        }

        /// <summary>会员卡已付的购物卡交易金额合计</summary>
        public decimal GetGZVipAllAmt(string cardID)
        {
            // Only paid flows count, and ISNULL makes a card with no paid flows return 0.
            return Dec(Scalar("SELECT ISNULL(SUM(pay_amt), 0) FROM t_rm_gzcustomer WHERE card_id = @card AND pay_status = '1'", P("@card", cardID)));
        }

        /// <summary>交易流水（逗号分隔的流水号）涉及的会员卡号，逗号分隔</summary>
        public string GetGZCustomerCardId(string flowNos)
        {
            var ps = new List<SqlParameter>();
            // The comma list is turned into generated parameter names collected in ps. When it
            // yields none, the query is skipped so no empty IN () is built.
            string names = InList(flowNos, "f", ps);
            if (names.Length == 0) return string.Empty;
            // NULL and empty card ids are excluded, and DISTINCT keeps a card that appears on
            // several flows to a single entry.
            DataTable dt = Query("SELECT DISTINCT card_id FROM t_rm_gzcustomer WHERE ISNULL(card_id, '') <> '' AND pay_no IN (" + names + ") ORDER BY card_id", ps.ToArray());
            return string.Join(",", dt.Rows.Cast<DataRow>().Select(r => Str(r["card_id"])));
        }

        #endregion

        /// <summary>门店是否已关店（t_bd_branch_info.close_flag为1）</summary>
        public bool IsCloseStore(string storeNo)
        {
            // Any value other than "1", including a branch that isn't found, gives false.
            return Str(Scalar("SELECT close_flag FROM t_bd_branch_info WHERE branch_no = @branch", P("@branch", storeNo))) == "1";
        }

        #region 会员赠品与累计满赠

        /// <summary>会员未领的赠品（gift_status 0），限定了门店的只在此门店可领</summary>
        public DataTable GetVipGiftGoodsInfo(string cardID, string branchNo)
        {
            // A NULL gift_status counts as unclaimed, and a gift with no branch can be claimed at
            // any store.
            return Query("SELECT g.flow_id, g.card_id, g.item_no, i.item_name, g.item_qty, g.branch_no, g.oper_date FROM t_rm_vip_gift_goods g LEFT JOIN t_bd_item_info i ON i.item_no = g.item_no " +
                "WHERE g.card_id = @card AND ISNULL(g.gift_status, '0') = '0' AND (ISNULL(g.branch_no, '') = '' OR g.branch_no = @branch) ORDER BY g.flow_id",
                P("@card", cardID), P("@branch", branchNo ?? ""));
        }

        /// <summary>结单后把赠品（逗号分隔的flow_id）改为已领，记领取人与门店</summary>
        public void UpdateVipGiftGoodsStatus(string strFlowID, string getOperID, string getBranchNo)
        {
            var ps = new List<SqlParameter> { P("@oper", getOperID), P("@branch", getBranchNo) };
            var ids = new List<string>();
            foreach (string part in (strFlowID ?? string.Empty).Split(','))
            {
                int id;
                // Surrounding quotes are stripped and non-numeric parts are skipped, so
                // "'12',x,13" binds @f0=12 and @f1=13.
                if (!int.TryParse(part.Trim().Trim('\''), out id)) continue;
                ids.Add("@f" + ids.Count);
                ps.Add(P(ids[ids.Count - 1], id));
            }
            // With no valid ids, no update runs at all.
            if (ids.Count == 0) return;
            Exec("UPDATE t_rm_vip_gift_goods SET gift_status = '1', get_oper = @oper, get_branch = @branch, get_date = GETDATE() WHERE flow_id IN (" + string.Join(",", ids) + ")", ps.ToArray());
        }

        /// <summary>门店、会员类型当前有效的累计满赠单（已审核，门店或会员类型为空的不限）</summary>
        public DataTable GetVipCumalativeFullGiftSheet(string branchNo, string cardType)
        {
            // The date window is inclusive at both ends and compared with the database server's
            // current time.
            return Query("SELECT sheet_no, begin_date, end_date FROM t_pm_vip_fullgift_master WHERE approve_flag = '1' AND begin_date <= GETDATE() AND end_date >= GETDATE() " +
                "AND (ISNULL(branch_no, '') = '' OR branch_no = @branch) AND (ISNULL(card_type, '') = '' OR card_type = @type) ORDER BY sheet_no",
                P("@branch", branchNo ?? ""), P("@type", cardType ?? ""));
        }

        /// <summary>会员在此累计满赠单中已得的赠品数量</summary>
        public decimal GetVipCumalativeGiftedGoodsQtySum(string cardID, string strSheet)
        {
            return Dec(Scalar("SELECT ISNULL(SUM(item_qty), 0) FROM t_rm_vip_fullgift_flow WHERE card_id = @card AND sheet_no = @sheet", P("@card", cardID), P("@sheet", strSheet)));
        }

        /// <summary>累计满赠单的赠品；strSheets为“单号|已赠数量&...”，结果带各单的已赠数量gifted_qty</summary>
        public DataTable GetVipCumalativeGiftedGoodsInfo(string strSheets)
        {
            var gifted = new Dictionary<string, decimal>();
            // Empty segments are dropped. A repeated sheet number keeps its last quantity, and a
            // missing or unparseable quantity becomes 0, so "S1|2&S2" maps S1 to 2 and S2 to 0.
            foreach (string part in (strSheets ?? string.Empty).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] f = part.Split('|');
                decimal qty;
                gifted[f[0].Trim()] = f.Length > 1 && decimal.TryParse(f[1], out qty) ? qty : 0m;
            }
            var ps = new List<SqlParameter>();
            string names = ListParams(gifted.Keys, "s", ps);
            DataTable dt = Query("SELECT d.sheet_no, d.item_no, i.item_name, d.gift_qty FROM t_pm_vip_fullgift_detail d LEFT JOIN t_bd_item_info i ON i.item_no = d.item_no " +
                "WHERE d.sheet_no IN (" + (names ?? "''") + ") ORDER BY d.sheet_no, d.item_no", ps.ToArray());
            // gifted_qty is added after the query, and each row's value is looked up by its
            // sheet_no in the parsed map.
            dt.Columns.Add("gifted_qty", typeof(decimal));
            foreach (DataRow row in dt.Rows) row["gifted_qty"] = gifted[Str(row["sheet_no"])];
            return dt;
        }

        /// <summary>记会员领取的累计满赠赠品：strInfo为“会员卡号|单号|商品编号|数量&...”</summary>
        public void SaveVipCumalativeFullGiftGoods(string strInfo, string operID, string branchNo, string saleMan)
        {
            InTransaction((conn, trans) =>
            {
                // Every segment is inserted as one flow row in the same transaction.
                foreach (string part in (strInfo ?? string.Empty).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] f = part.Split('|');
                    // A segment with fewer than four fields throws from inside the transaction
                    // lambda. A non-numeric quantity throws in Convert.ToDecimal.
                    if (f.Length < 4) throw new ArgumentException("累计满赠信息格式不对：" + part);
                    Exec(conn, trans, "INSERT INTO t_rm_vip_fullgift_flow (card_id, sheet_no, item_no, item_qty, branch_no, oper_id, sale_man, oper_date) VALUES (@card, @sheet, @item, @qty, @branch, @oper, @sale, GETDATE())",
                        P("@card", f[0].Trim()), P("@sheet", f[1].Trim()), P("@item", f[2].Trim()), P("@qty", Convert.ToDecimal(f[3])), P("@branch", branchNo), P("@oper", operID), P("@sale", saleMan ?? ""));
                }
            });
        }

        #endregion

        #region 多积分

        /// <summary>按会员类型查会员；isGetAll为false时只取积分不少于strAccVal且消费金额不少于strAmtVal的</summary>
        public DataTable GetVipMultiAccAmtInfo(string strTypeID, string strAccVal, string strAmtVal, bool isGetAll)
        {
            decimal acc, amt;
            // An unparseable threshold leaves 0, so that condition only drops members whose value
            // is negative; NULL values count as 0.
            decimal.TryParse(strAccVal, out acc);
            decimal.TryParse(strAmtVal, out amt);
            // When @all is 1, every member of the type is returned and the thresholds are ignored.
            return Query("SELECT card_id, card_no, vip_name, card_type, acc_num, consum_count FROM t_rm_vip_info WHERE card_type = @type " +
                "AND (@all = 1 OR (ISNULL(acc_num, 0) >= @acc AND ISNULL(consum_count, 0) >= @amt)) ORDER BY card_id",
                P("@type", strTypeID), P("@all", isGetAll ? 1 : 0), P("@acc", acc), P("@amt", amt));
        }

        /// <summary>会员类型的积分档（t_rm_vip_discount）中积分不超过strAmtVal的档，高的在前</summary>
        public DataTable GetVipMultiAcc(string strTypeID, string strAmtVal)
        {
            decimal amt;
            decimal.TryParse(strAmtVal, out amt);
            // Returns the tiers reachable with the given points, highest first. With tiers 100,
            // 500 and 1000 and a value of 600, the result is 500 and then 100.
            return Query("SELECT vip_type, acc_num, acc_disc FROM t_rm_vip_discount WHERE vip_type = @type AND acc_num <= @amt ORDER BY acc_num DESC", P("@type", strTypeID), P("@amt", amt));
        }

        #endregion
    }
}
