/*
 * Handles the store's gift coupon, member deposit, luggage, customer order and serial-number
 * calls, each as a short SQL query or update. Gift coupon calls read a coupon with GetAllGiftInfo
 * and ToGift, then check it in GetGiftInfo or mark it used. Redeeming sets cert_status to '1' and
 * records the branch, receipt and cashier; rolling back clears those fields again. Calls that
 * change several rows run in one transaction. AllOrNone rolls the whole batch back when its work
 * returns false, so a coupon or item that fails its check undoes the rows already changed in that
 * call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS的券与会员寄存业务：礼券查询、核销与回滚，寄存单与取货，银行券，行李寄存，客订，序列号暂存
    /// </summary>
    public partial class PosServiceBll
    {
        #region 礼券

        /// <summary>
        /// Column list shared by GetAllGiftInfo and read back by ToGift; a column added here must
        /// also be mapped there.
        /// </summary>
        private const string GiftColumns = "cert_no, cert_code, card_id, gift_type, cert_amt, cert_status, begin_date, end_date";

        private static t_rm_gift_certificate ToGift(DataTable dt)
        {
            // Only the first row is mapped. An empty result gives null, which GetGiftInfo reports
            // as "does not exist".
            if (dt.Rows.Count == 0) return null;
            DataRow r = dt.Rows[0];
            return new t_rm_gift_certificate
            {
                cert_no = Str(r["cert_no"]), cert_code = Str(r["cert_code"]), card_id = Str(r["card_id"]), gift_type = Str(r["gift_type"]),
                cert_amt = Dec(r["cert_amt"]), cert_status = Str(r["cert_status"]),
                begin_date = r["begin_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["begin_date"]),
                end_date = r["end_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["end_date"])
            };
        }

        /// <summary>一张可用（未用、在有效期内）的礼券；不可用时Data为null并说明原因</summary>
        public ExecuteResult<t_rm_gift_certificate> GetGiftInfo(string giftNo)
        {
            t_rm_gift_certificate gift = GetAllGiftInfo(giftNo);
            var result = new ExecuteResult<t_rm_gift_certificate>();
            // Checks run in order: missing, then used, then outside the valid dates. The first one
            // that fails sets the message and leaves Success false and Data null.
            if (gift == null) result.Message = "券[" + giftNo + "]不存在！";
            else if (gift.cert_status == "1") result.Message = "券[" + giftNo + "]已使用！";
            else if ((gift.begin_date.HasValue && gift.begin_date.Value > DateTime.Now) || (gift.end_date.HasValue && gift.end_date.Value < DateTime.Today)) result.Message = "券[" + giftNo + "]不在有效期内！";
            else
            {
                result.Success = true;
                result.Data = gift;
            }
            return result;
        }

        /// <summary>一张礼券（不论状态），没有时为null</summary>
        public t_rm_gift_certificate GetAllGiftInfo(string giftNo)
        {
            return ToGift(Query("SELECT " + GiftColumns + " FROM t_rm_gift_cert WHERE cert_no = @no", P("@no", giftNo)));
        }

        /// <summary>这些券的资料，附券类型名称；branchNo不为空时只取可在此门店用的券</summary>
        public DataTable GetCertBaseInfoLst(List<string> certs, string branchNo)
        {
            var ps = new List<SqlParameter> { P("@branch", branchNo ?? "") };
            // Null certs becomes an empty list. InList turns the comma-joined numbers into the IN
            // clause text, using prefix "c" and the parameter list ps.
            string nos = InList(string.Join(",", certs ?? new List<string>()), "c", ps);
            // When InList yields no text, the call returns an empty table with the same name
            // without querying, so an empty IN () never reaches SQL.
            if (nos.Length == 0) return new DataTable("GetCertBaseInfoLst");
            // An empty branch ('') turns the branch filter off. A coupon with no branch_no matches
            // any branch.
            DataTable dt = Query("SELECT g.cert_no, g.cert_code, i.cert_name, g.card_id, g.cert_amt, g.cert_status, g.begin_date, g.end_date FROM t_rm_gift_cert g " +
                "LEFT JOIN t_rm_cert_info i ON i.cert_code = g.cert_code WHERE g.cert_no IN (" + nos + ") AND (@branch = '' OR ISNULL(g.branch_no, '') = '' OR g.branch_no = @branch) ORDER BY g.cert_no",
                ps.ToArray());
            dt.TableName = "GetCertBaseInfoLst";
            return dt;
        }

        /// <summary>核销礼券（isCertUse）或把它记为已发放（否则）：记使用门店、小票、收银员、会员</summary>
        public ExecuteResult UpdateGiftInfo(string branchNo, string flowNo, string payOper, string giftcertNo, bool isCertUse, string useCardID)
        {
            // Redeeming only touches a coupon whose status is '0' or null, so a coupon already
            // marked '1' gives zero rows. Issuing resets the status to '0' without that guard, and
            // keeps the existing card_id when useCardID is empty because ISNULL falls back to the
            // column.
            int rows = isCertUse
                ? Exec("UPDATE t_rm_gift_cert SET cert_status = '1', use_branch = @branch, flow_no = @flow, use_oper = @oper, use_card_id = @card, use_date = GETDATE() " +
                    "WHERE cert_no = @no AND ISNULL(cert_status, '0') = '0'", P("@branch", branchNo), P("@flow", flowNo), P("@oper", payOper), P("@card", useCardID ?? ""), P("@no", giftcertNo))
                : Exec("UPDATE t_rm_gift_cert SET cert_status = '0', send_flow_no = @flow, card_id = ISNULL(@card, card_id) WHERE cert_no = @no",
                    P("@flow", flowNo), P("@card", string.IsNullOrEmpty(useCardID) ? (object)DBNull.Value : useCardID), P("@no", giftcertNo));
            // Zero affected rows is the only failure signal: the coupon number is missing or, when
            // redeeming, already used.
            return new ExecuteResult { Success = rows > 0, Message = rows > 0 ? string.Empty : "券[" + giftcertNo + "]不存在或已使用！" };
        }

        /// <summary>核销多张礼券（giftcertNos逗号分隔），全部可用才核销</summary>
        public bool UpdateGiftCert(string branchNo, string flowNo, string payOper, string giftcertNos, string useCardID)
        {
            return AllOrNone((conn, trans) =>
            {
                // Empty entries from doubled or trailing commas are dropped, and each number is
                // trimmed. For example, "A, B,," redeems "A" and "B".
                foreach (string no in (giftcertNos ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // The first coupon that is missing or already used returns false. AllOrNone
                    // then rolls back every coupon redeemed earlier in this loop, so for "A,B"
                    // with B used, A stays unused.
                    if (Exec(conn, trans, "UPDATE t_rm_gift_cert SET cert_status = '1', use_branch = @branch, flow_no = @flow, use_oper = @oper, use_card_id = @card, use_date = GETDATE() " +
                        "WHERE cert_no = @no AND ISNULL(cert_status, '0') = '0'", P("@branch", branchNo), P("@flow", flowNo), P("@oper", payOper), P("@card", useCardID ?? ""), P("@no", no.Trim())) == 0)
                    {
                        return false;
                    }
                }
                return true;
            });
        }

        /// <summary>回滚小票上核销的礼券：恢复为未用</summary>
        public bool UpdateGiftInfoRoball(string flowNo, string giftcertNo)
        {
            // The rollback matches on both the coupon and the receipt that used it, and only while
            // the status is '1'. A coupon redeemed on a different receipt is left alone and the
            // call returns false.
            return Exec("UPDATE t_rm_gift_cert SET cert_status = '0', use_branch = NULL, flow_no = NULL, use_oper = NULL, use_card_id = NULL, use_date = NULL " +
                "WHERE cert_no = @no AND flow_no = @flow AND cert_status = '1'", P("@no", giftcertNo), P("@flow", flowNo)) > 0;
        }

        /// <summary>礼券核销（IsUse）或撤销核销（否则）；isCertUse为false时按发放处理</summary>
        public bool UpdateGift(string branchNo, string cashierNo, string giftcertNo, string flowNo, bool isCertUse, bool IsUse)
        {
            // IsUse false always means rollback, and isCertUse is then ignored.
            if (!IsUse) return UpdateGiftInfoRoball(flowNo, giftcertNo);
            // The cashier is passed as payOper, and an empty card id means no member is recorded
            // on the coupon.
            return UpdateGiftInfo(branchNo, flowNo, cashierNo, giftcertNo, isCertUse, string.Empty).IsSuccess;
        }

        /// <summary>保存银行券核销记录（cert_no、flow_no、branch_no、cert_amt、oper_id列）</summary>
        public bool SaveFJYBill(DataTable dt)
        {
            InTransaction((conn, trans) =>
            {
                // Each row becomes one bank coupon flow row stamped with the server time; all rows
                // share one transaction.
                foreach (DataRow r in dt.Rows)
                {
                    Exec(conn, trans, "INSERT INTO t_rm_bank_cert_flow (cert_no, flow_no, branch_no, cert_amt, oper_id, oper_date) VALUES (@no, @flow, @branch, @amt, @oper, GETDATE())",
                        P("@no", Str(r["cert_no"])), P("@flow", Str(r["flow_no"])), P("@branch", Str(r["branch_no"])), P("@amt", Dec(r["cert_amt"])), P("@oper", Str(r["oper_id"])));
                }
            });
            return true;
        }

        #endregion

        #region 会员寄存

        /// <summary>寄存单号是否存在</summary>
        public bool IsTendSheetNO(string sheetNO)
        {
            // Counts any deposit sheet with this number, whatever its approval state or member.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_tend_vip_conver_master WHERE sheet_no = @sheet", P("@sheet", sheetNO))) > 0;
        }

        /// <summary>寄存单是否此会员的已审核单</summary>
        public bool IsTendVipSheetNO(string sheetNO, string cardID)
        {
            // Only sheets with approve_flag '1' that belong to cardID count.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_tend_vip_conver_master WHERE sheet_no = @sheet AND card_id = @card AND approve_flag = '1'",
                P("@sheet", sheetNO), P("@card", cardID))) > 0;
        }

        /// <summary>
        /// 会员取寄存商品：dtTendVipInfo每行（item_no、item_qty）从会员的寄存商品中扣减并记取货流水；寄存不足时全部不取
        /// </summary>
        public bool ReturnTend(string branchNo, string flowNo, string cashierNo, string saleMan, string cardId, string cardNo, DataTable dtTendVipInfo)
        {
            return AllOrNone((conn, trans) =>
            {
                foreach (DataRow r in dtTendVipInfo.Rows)
                {
                    // Each row's quantity is taken off the member's stock for that item. The
                    // UPDATE only matches when item_qty is at least the quantity, so a shortage
                    // gives zero rows.
                    decimal qty = Dec(r["item_qty"]);
                    if (Exec(conn, trans, "UPDATE t_rm_tend_vip_info SET item_qty = item_qty - @qty, oper_date = GETDATE() WHERE card_id = @card AND item_no = @item AND item_qty >= @qty",
                        P("@qty", qty), P("@card", cardId), P("@item", Str(r["item_no"]))) == 0)
                    {
                        // Returning false makes AllOrNone roll back the deductions and flow rows
                        // already written for earlier items.
                        return false;
                    }
                    // The pickup flow row is written only after the deduction succeeded. Null card
                    // number and salesperson are stored as empty strings.
                    Exec(conn, trans, "INSERT INTO t_rm_tend_vip_flow (flow_no, card_id, card_no, item_no, item_qty, branch_no, oper_id, sale_man, oper_date) " +
                        "VALUES (@flow, @card, @no, @item, @qty, @branch, @oper, @sale, GETDATE())",
                        P("@flow", flowNo), P("@card", cardId), P("@no", cardNo ?? ""), P("@item", Str(r["item_no"])), P("@qty", qty), P("@branch", branchNo), P("@oper", cashierNo), P("@sale", saleMan ?? ""));
                }
                return true;
            });
        }

        /// <summary>在一个事务中执行，work返回false时全部回滚</summary>
        private static bool AllOrNone(Func<SqlConnection, SqlTransaction, bool> work)
        {
            // Each call opens its own connection, so work must use the conn and trans passed in
            // for its statements to be part of the transaction.
            using (var conn = new SqlConnection(EVMETOR.ISHOP4.DAL.DBHelper.ConnectionString))
            {
                conn.Open();
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    // An exception thrown by work leaves the using blocks without Commit, and the
                    // open transaction is not committed.
                    if (!work(conn, trans))
                    {
                        trans.Rollback();
                        return false;
                    }
                    trans.Commit();
                    return true;
                }
            }
        }

        /// <summary>会员还有寄存量的商品</summary>
        public DataTable GetSaleTendItem(string card_id)
        {
            DataTable dt = GetTendVipInfoList(card_id, string.Empty);
            // DataTable.Select returns a separate array of rows, so removing them from dt during
            // the loop is allowed. Rows with zero or negative quantity are dropped.
            foreach (DataRow r in dt.Select("item_qty <= 0")) dt.Rows.Remove(r);
            return dt;
        }

        /// <summary>会员的寄存商品</summary>
        public DataTable GetTendVipInfo(string cardId)
        {
            return GetSaleTendItem(cardId);
        }

        /// <summary>会员的寄存商品中按编码或名称查找</summary>
        public DataTable GetTendVipInfoOfSearch(string cardId, string condition)
        {
            return GetTendVipInfoListOfSearch(cardId, condition);
        }

        /// <summary>会员的全部寄存商品（含已取完的）</summary>
        public DataTable GetAllTendVipInfo(string cardId)
        {
            return GetTendVipInfoList(cardId, string.Empty);
        }

        /// <summary>一张寄存单的明细</summary>
        public DataTable GetAllTendItemInfo(string flowNo)
        {
            return Query("SELECT d.sheet_no, d.item_no, i.item_name, d.real_qty, d.num1, d.sale_price FROM t_rm_tend_vip_conver_detail d LEFT JOIN t_bd_item_info i ON i.item_no = d.item_no " +
                "WHERE d.sheet_no = @sheet ORDER BY d.item_no", P("@sheet", flowNo));
        }

        #endregion

        #region 行李寄存

        /// <summary>保存寄存小票（见SavePosLuggageForWeight）；reasonNo记为寄存原因</summary>
        public DataTable SavePosLuggage(DataSet ds, bool isJC, string returnflow, string reasonNo)
        {
            DataTable ret = SavePosLuggageForWeight(ds, isJC, returnflow);
            // The sheet number is read from the first row that SavePosLuggageForWeight returns.
            // The reason is written only when both that number and reasonNo are non-empty.
            string sheetNo = Str(ret.Rows[0]["sheet_no"]);
            if (sheetNo.Length > 0 && !string.IsNullOrEmpty(reasonNo))
            {
                // The saved sheet number is matched against flow_no of the luggage record.
                Exec("UPDATE t_rm_tend_luggage_info SET reason_no = @reason WHERE flow_no = @flow", P("@reason", reasonNo), P("@flow", sheetNo));
            }
            ret.TableName = "SavePosLuggage";
            return ret;
        }

        /// <summary>寄存小票的资料</summary>
        public DataTable GetPosLuggageJTHByFlowNo(string flow_no)
        {
            return GetListJCSaleFlowNoNLimitBranchNo(flow_no);
        }

        #endregion

        #region 客订

        /// <summary>
        /// Column order used by GetPosCusOrder's result.
        /// </summary>
        private const string CusOrderColumns = "flow_no, branch_no, card_id, cust_name, cust_tel, item_no, order_qty, order_amt, paid_amt, out_date, order_status, oper_id, sale_man, oper_date";

        /// <summary>保存客订单：第一张表每行（flow_no、branch_no、card_id、cust_name、cust_tel、item_no、order_qty、order_amt、out_date、oper_id、sale_man）</summary>
        public bool SavePosCusOrder(DataSet ds)
        {
            InTransaction((conn, trans) =>
            {
                // Only the first table of the DataSet is read. Every order row starts with
                // paid_amt 0 and order_status '0'.
                foreach (DataRow r in ds.Tables[0].Rows)
                {
                    Exec(conn, trans, "INSERT INTO t_rm_cus_order (flow_no, branch_no, card_id, cust_name, cust_tel, item_no, order_qty, order_amt, paid_amt, out_date, order_status, oper_id, sale_man, oper_date) " +
                        "VALUES (@flow, @branch, @card, @name, @tel, @item, @qty, @amt, 0, CAST(@out AS datetime), '0', @oper, @sale, GETDATE())",
                        P("@flow", Str(Col(r, "flow_no"))), P("@branch", Str(Col(r, "branch_no"))), P("@card", Str(Col(r, "card_id"))), P("@name", Str(Col(r, "cust_name"))),
                        P("@tel", Str(Col(r, "cust_tel"))), P("@item", Str(Col(r, "item_no"))), P("@qty", Dec(Col(r, "order_qty"))), P("@amt", Dec(Col(r, "order_amt"))),
                        P("@out", Col(r, "out_date") ?? DBNull.Value), P("@oper", Str(Col(r, "oper_id"))), P("@sale", Str(Col(r, "sale_man"))));
                }
            });
            return true;
        }

        /// <summary>客订收订金：第一张表每行（flow_no、pay_way、pay_amount、branch_no、oper_id）记收款流水并加到客订的已付</summary>
        public bool SavePosCusAmt(DataSet ds)
        {
            InTransaction((conn, trans) =>
            {
                foreach (DataRow r in ds.Tables[0].Rows)
                {
                    // Every deposit row is also written to the payment flow with sell_way 'K', the
                    // same marker ReturnPosCusOrderWithPayWay searches for.
                    Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, sell_way, pay_way, pay_amount, branch_no, oper_id, oper_date) VALUES (@flow, 'K', @way, @amt, @branch, @oper, GETDATE())",
                        P("@flow", Str(Col(r, "flow_no"))), P("@way", Str(Col(r, "pay_way"))), P("@amt", Dec(Col(r, "pay_amount"))), P("@branch", Str(Col(r, "branch_no"))), P("@oper", Str(Col(r, "oper_id"))));
                    // The deposit is added only to the order row with the smallest item_no. For
                    // example, an order with items 001 and 002 receiving 30 and then 20 ends with
                    // paid_amt 50 on 001 and 0 on 002.
                    Exec(conn, trans, "UPDATE t_rm_cus_order SET paid_amt = ISNULL(paid_amt, 0) + @amt WHERE flow_no = @flow AND item_no = (SELECT MIN(item_no) FROM t_rm_cus_order WHERE flow_no = @flow)",
                        P("@amt", Dec(Col(r, "pay_amount"))), P("@flow", Str(Col(r, "flow_no"))));
                }
            });
            return true;
        }

        /// <summary>门店一张客订单</summary>
        public DataTable GetPosCusOrder(string flow_no, string branchNo)
        {
            // An empty branch number lists the order from any branch, sorted by item.
            DataTable dt = Query("SELECT " + CusOrderColumns + " FROM t_rm_cus_order WHERE flow_no = @flow AND (@branch = '' OR branch_no = @branch) ORDER BY item_no",
                P("@flow", flow_no), P("@branch", branchNo ?? ""));
            dt.TableName = "GetPosCusOrder";
            return dt;
        }

        /// <summary>退客订：原客订单须未退，记为已退（order_status为2）并记退订金的负收款流水</summary>
        public bool ReturnPosCusOrder(string newFlowNo, string oldFlowNo, string branchNo, string operId, string counterNo, string saleMan, decimal orderAmt, string checkdata)
        {
            string payWay = string.Empty;
            // An empty payWay makes the call look up the payment method of the original deposit.
            return ReturnPosCusOrderWithPayWay(newFlowNo, oldFlowNo, branchNo, operId, counterNo, saleMan, orderAmt, ref payWay, string.Empty, checkdata);
        }

        /// <summary>退客订（见ReturnPosCusOrder）；payWay为空时按原订金的付款方式退，并返回之</summary>
        public bool ReturnPosCusOrderWithPayWay(string newFlowNo, string oldFlowNo, string branchNo, string operId, string counterNo, string saleMan, decimal orderAmt,
            ref string payWay, string payCard, string checkdata)
        {
            if (string.IsNullOrEmpty(payWay))
            {
                // Takes the first 'K' payment of the old receipt by com_no; when none exists the
                // refund row gets an empty payment method.
                payWay = Str(Scalar("SELECT TOP 1 pay_way FROM t_rm_payflow WHERE flow_no = @flow AND sell_way = 'K' ORDER BY com_no", P("@flow", oldFlowNo)));
            }
            // Copied into a local because a ref parameter can't be used inside a lambda.
            string way = payWay;
            bool ok = false;
            InTransaction((conn, trans) =>
            {
                // Orders already marked '2' give zero rows. The early return then skips the refund
                // row, leaving ok false, so the same order can't be refunded twice.
                if (Exec(conn, trans, "UPDATE t_rm_cus_order SET order_status = '2', ret_flow_no = @new WHERE flow_no = @old AND ISNULL(order_status, '0') <> '2'",
                    P("@new", newFlowNo), P("@old", oldFlowNo)) == 0) return;
                // The refund is stored as a negative amount on the new receipt. For example,
                // orderAmt 50 gives pay_amount -50, and payCard is kept in memo.
                Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, sell_way, pay_way, pay_amount, branch_no, oper_id, sale_man, memo, oper_date) VALUES (@flow, 'K', @way, @amt, @branch, @oper, @sale, @memo, GETDATE())",
                    P("@flow", newFlowNo), P("@way", way), P("@amt", -orderAmt), P("@branch", branchNo), P("@oper", operId), P("@sale", saleMan ?? ""), P("@memo", payCard ?? ""));
                ok = true;
            });
            return ok;
        }

        /// <summary>客订取货：原客订单记为已取（order_status为1），记取货小票与取货日期</summary>
        public bool UpdateCusOrder(string newFlowNo, string oldFlowNo, DateTime outDate)
        {
            // Only orders still at status '0' or null can be picked up. Zero rows means the order
            // is missing, returned or already picked up.
            return Exec("UPDATE t_rm_cus_order SET order_status = '1', ret_flow_no = @new, out_date = @out WHERE flow_no = @old AND ISNULL(order_status, '0') = '0'",
                P("@new", newFlowNo), P("@out", outDate), P("@old", oldFlowNo)) > 0;
        }

        #endregion

        #region 序列号暂存

        /// <summary>序列号暂存表里是否有此商品的序列号</summary>
        public ExecuteResult IsExistItemSn(string itemNo, string itemSn)
        {
            // Only Success is set: true when the serial exists for this item, with no message
            // either way.
            bool exists = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_item_sn WHERE item_no = @item AND item_sn = @sn", P("@item", itemNo), P("@sn", itemSn))) > 0;
            return new ExecuteResult { Success = exists };
        }

        /// <summary>退货时：此序列号是否在原小票returnSrcFlowNo上卖出</summary>
        public ExecuteResult IsExistItemSnForReturn(string itemNo, string itemSn, string returnSrcFlowNo)
        {
            // Adds the original receipt to the match, so a serial sold on another receipt counts
            // as not found.
            bool exists = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_item_sn WHERE item_no = @item AND item_sn = @sn AND flow_no = @flow",
                P("@item", itemNo), P("@sn", itemSn), P("@flow", returnSrcFlowNo))) > 0;
            return new ExecuteResult { Success = exists };
        }

        #endregion
    }
}
