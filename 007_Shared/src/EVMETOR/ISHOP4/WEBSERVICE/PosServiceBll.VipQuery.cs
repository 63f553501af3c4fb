/*
 * Reads member cards, member sale records, face-to-card bindings, an item's daily average sales
 * and the payment method count for the POS service. Every public card lookup goes through
 * QueryVipCards. It builds one SELECT from a match clause chosen by the caller, adds switchable
 * filters for normal-only and same-area cards, and gets the balance column from AccColumn. The
 * sale record queries share one column list and make the end date inclusive by comparing against
 * the day after it. A card status change is written first, and the old and new status then go into
 * the operation log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS的会员卡查询、卡状态转换、会员消费记录、人脸匹配卡号、商品日均销量与付款方式校验
    /// </summary>
    public partial class PosServiceBll
    {
        #region 会员卡查询

        /// <summary>会员账户余额列：'0'积分，'1'储值，'2'券</summary>
        private static string AccColumn(string vipAccDctType)
        {
            // Any value other than "1" or "2", including null and "0", falls through to the points
            // column, so the result always has an acc_value column.
            switch (vipAccDctType)
            {
                case "1": return "v.residual_amt";
                case "2": return "v.GWQAmt";
                default: return "v.acc_num";
            }
        }

        /// <summary>
        /// 会员卡查询：match为卡的匹配条件；isManageByArea时只取与branchNo同区域门店的卡；onlyNormal时只取正常（card_status 0）的卡
        /// </summary>
        private static DataTable QueryVipCards(string match, bool isManageByArea, bool onlyNormal, string vipAccDctType, string branchNo, params SqlParameter[] ps)
        {
            // The three extra parameters are appended after the caller's, so names used inside
            // match must not clash with them. The flags are passed as 0 or 1 so the SQL can switch
            // each filter off with "@flag = 0 OR ..." without changing the statement text.
            var all = new List<SqlParameter>(ps) { P("@branch", branchNo ?? string.Empty), P("@area", isManageByArea ? 1 : 0), P("@normal", onlyNormal ? 1 : 0) };
            // match is spliced into the text, and its callers here pass only fixed clauses whose
            // values go through parameters. With area filtering, a card qualifies when its branch
            // has the same area_no as branchNo. If branchNo has no branch row, the subquery yields
            // NULL and no card matches.
            DataTable dt = Query("SELECT v.card_id, v.card_no, v.card_type, v.card_status, v.branch_no, v.vip_name, v.mobile, v.birthday, v.vip_start_date, v.vip_end_date, " +
                AccColumn(vipAccDctType) + " AS acc_value FROM t_rm_vip_info v WHERE (" + match + ") AND (@normal = 0 OR v.card_status = '0') " +
                "AND (@area = 0 OR v.branch_no IN (SELECT b.branch_no FROM t_bd_branch_info b WHERE b.area_no = (SELECT area_no FROM t_bd_branch_info WHERE branch_no = @branch))) " +
                "ORDER BY v.card_id", all.ToArray());
            // Only stored-value queries pass the table through ShowResidual on the acc_value
            // column; points and voucher results are returned as read.
            return vipAccDctType == "1" ? ShowResidual(dt, "acc_value") : dt;
        }

        /// <summary>
        /// 按卡号或内码（IsLike时按手机号likeRange模糊匹配）批量查会员；vipFlag为1或isAll时含各种状态的卡，否则只取正常的卡
        /// </summary>
        public DataTable GetListAllStatusVipCard(string cardNo, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo, bool IsLike, string likeRange, bool isAll)
        {
            if (IsLike)
            {
                // The mobile search is a contains match: likeRange "138" becomes "%138%". A null
                // likeRange becomes "%%", which matches every card with a non-null mobile.
                return QueryVipCards("v.mobile LIKE @like", isManageByArea, vipFlag != 1 && !isAll, vipAccDctType, branchNo, P("@like", "%" + (likeRange ?? string.Empty) + "%"));
            }
            // One parameter is compared against both card_id and card_no. A value that is the
            // internal code of one card and the number of another returns both rows, ordered by
            // card_id.
            return QueryVipCards("v.card_id = @card OR v.card_no = @card", isManageByArea, vipFlag != 1 && !isAll, vipAccDctType, branchNo, P("@card", cardNo));
        }

        /// <summary>按内码查单个会员（各种状态）</summary>
        public DataTable GetSingleVipCardAllStatus(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo)
        {
            // Unlike the batch lookup there is no isAll override: any vipFlag other than 1 limits
            // the result to normal cards.
            return QueryVipCards("v.card_id = @card", isManageByArea, vipFlag != 1, vipAccDctType, branchNo, P("@card", cardId));
        }

        /// <summary>按卡号（cardNo为true）或内码查单个会员，含各种状态</summary>
        public DataTable GetSingleVipCardOtherAllStatus(string cardId, bool isManageByArea, string vipAccDctType, string branchNo, bool cardNo)
        {
            // onlyNormal is passed as false here, so cards in every status are returned.
            return QueryVipCards(cardNo ? "v.card_no = @card" : "v.card_id = @card", isManageByArea, false, vipAccDctType, branchNo, P("@card", cardId));
        }

        /// <summary>会员卡状态转换：卡改为cardStatus，操作（operStatus）记入操作日志</summary>
        public bool UpdateCardStatus(string operStatus, string cardStatus, t_rm_vip_info objVip, out string msg)
        {
            msg = string.Empty;
            // The old status is read before the update so the log can record "old->new". For a
            // missing card it comes back empty, but the update then affects no rows and the method
            // returns before logging.
            string old = Str(Scalar("SELECT card_status FROM t_rm_vip_info WHERE card_id = @card", P("@card", objVip.card_id)));
            if (Exec("UPDATE t_rm_vip_info SET card_status = @status WHERE card_id = @card", P("@status", cardStatus), P("@card", objVip.card_id)) == 0)
            {
                msg = "会员卡[" + objVip.card_id + "]不存在！";
                return false;
            }
            // The log entry is written only after a row was changed; objVip supplies the operator
            // and branch for it.
            GetOperLog(objVip.card_id, "会员卡状态转换", operStatus, old + "->" + cardStatus, "t_rm_vip_info", string.Empty, objVip.oper_id, string.Empty, objVip.branch_no);
            return true;
        }

        #endregion

        #region 会员消费记录

        /// <summary>
        /// Shared select list for the three sale flow queries, so all of them return the same
        /// columns.
        /// </summary>
        private const string SaleFlowColumns = "flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_id, sale_man, card_id, oper_date";

        /// <summary>会员卡在日期范围内的消费（branch_no为空时不限门店）</summary>
        public DataTable GetSaleFlowByVips(string branch_no, string card_id, string startDate, string endDate, bool onlyBranch)
        {
            // Both dates are cut to midnight and the upper bound is the day after endDate, so a
            // startDate equal to endDate returns that whole day. The branch filter applies only
            // when onlyBranch is true and branch_no is non-empty. Convert.ToDateTime throws on a
            // string it cannot parse.
            return Query("SELECT " + SaleFlowColumns + " FROM t_rm_saleflow WHERE card_id = @card AND oper_date >= @start AND oper_date < DATEADD(day, 1, @end) " +
                "AND (@only = 0 OR @branch = '' OR branch_no = @branch) ORDER BY oper_date, flow_no",
                P("@card", card_id), P("@start", Convert.ToDateTime(startDate).Date), P("@end", Convert.ToDateTime(endDate).Date), P("@only", onlyBranch ? 1 : 0), P("@branch", branch_no ?? string.Empty));
        }

        /// <summary>手机号对应的会员在日期范围内的消费</summary>
        public DataTable GetSaleFlowByKZVips(string branch_no, string mobile, string startDate, string endDate)
        {
            // Every card that shares the mobile is included, so a person holding several cards
            // gets the sales of all of them in one list.
            return Query("SELECT " + SaleFlowColumns + " FROM t_rm_saleflow WHERE card_id IN (SELECT card_id FROM t_rm_vip_info WHERE mobile = @mobile) " +
                "AND oper_date >= @start AND oper_date < DATEADD(day, 1, @end) ORDER BY oper_date, flow_no",
                P("@mobile", mobile), P("@start", Convert.ToDateTime(startDate).Date), P("@end", Convert.ToDateTime(endDate).Date));
        }

        /// <summary>某单据（流水号）的消费</summary>
        public DataTable GetSaleFlowByFlow(string flow_no)
        {
            // Rows are sorted by flow_id, not by oper_date as in the other two sale queries.
            return Query("SELECT " + SaleFlowColumns + " FROM t_rm_saleflow WHERE flow_no = @flow ORDER BY flow_id", P("@flow", flow_no));
        }

        #endregion

        #region 人脸、销量、付款方式

        /// <summary>人脸匹配卡号：人脸已绑定会员卡时返回那张卡，否则把人脸（微信刷脸号）绑定到cardId并返回它</summary>
        public string FaceCardId_ex(string faceId, string cardId)
        {
            // An existing binding wins, so cardId is ignored for a face that already has a card.
            // An empty result means there was no binding and BindFaceId did not succeed.
            string bound = FaceCardId(faceId);
            if (bound.Length > 0) return bound;
            return BindFaceId(cardId, faceId, string.Empty, true, true) ? cardId : string.Empty;
        }

        /// <summary>人脸（微信或支付宝刷脸号）绑定的会员卡号，未绑定时为空串</summary>
        public string FaceCardId(string faceId)
        {
            // The lookup runs with true first and falls back to false only when that returns an
            // empty string; both Length checks need a non-null string back.
            string cardId = GetCardIdByJsfID(faceId, true);
            return cardId.Length > 0 ? cardId : GetCardIdByJsfID(faceId, false);
        }

        /// <summary>商品在门店的日均销量：日期范围内的销量除以有销售的天数</summary>
        public decimal AverageSales(string branch_no, string item_no, DateTime beginDate, DateTime endDate)
        {
            // Returns (sell_way 'B') count negatively, so the net quantity can be zero or
            // negative. days counts distinct calendar dates: style 120 text cut to 10 characters
            // keeps only the yyyy-mm-dd part. Example: 30 sold and 2 returned across 4 distinct
            // dates gives 28 / 4 = 7.00.
            DataTable dt = Query("SELECT ISNULL(SUM(CASE WHEN sell_way = 'B' THEN -sale_qnty ELSE sale_qnty END), 0) AS qty, COUNT(DISTINCT CONVERT(varchar(10), oper_date, 120)) AS days " +
                "FROM t_rm_saleflow WHERE branch_no = @branch AND item_no = @item AND oper_date >= @begin AND oper_date < DATEADD(day, 1, @end)",
                P("@branch", branch_no), P("@item", item_no), P("@begin", beginDate.Date), P("@end", endDate.Date));
            decimal days = Dec(dt.Rows[0]["days"]);
            // When no sale rows fall in the range, days is 0 and the method returns 0 instead of
            // dividing.
            return days == 0 ? 0m : Math.Round(Dec(dt.Rows[0]["qty"]) / days, 2);
        }

        /// <summary>付款方式校验：1正常付款方式多于1个，2没有付款方式，3只有1个正常付款方式</summary>
        public string GetPayMethodValidity()
        {
            // Counts every row of t_bd_payment_info. A count of 0 maps to "2", 1 maps to "3", and
            // any larger count maps to "1".
            int count = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_bd_payment_info"));
            return count == 0 ? "2" : count == 1 ? "3" : "1";
        }

        #endregion
    }
}
