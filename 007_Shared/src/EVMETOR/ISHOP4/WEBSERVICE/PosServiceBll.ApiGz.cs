/*
 * Charge-account and member-gift operations for the Web API's online orders. A new charge-account
 * customer is stored only when its number is not taken. A member's account view adds the total
 * from GetGZVipAllAmt to each member row. Both notification methods resolve a phone number and
 * branch name and hand them to SendGzMessage, which builds the text, sends it through the
 * platform's SMS service and logs any failure instead of throwing. Gift redemption marks a list of
 * gifts as taken inside one InTransaction call and stops at the first gift that is not pending.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.WEBSERVICE.Model.Account.ChargeAccount;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// Web API（POSController.OnlineOrders）才用的：挂账（GZ）客户新建、会员挂账信息、挂账短信通知，赠品按列表领取与小票是否领过赠品
    /// </summary>
    public partial class PosServiceBll
    {
        #region 挂账（GZ）

        /// <summary>POS新建挂账客户：客户编号已存在时失败，否则记下（InsertGZCustomer）</summary>
        public Result<bool> InsertGZCustomerForPos(t_rm_gzcustomer_temp c)
        {
            var result = new Result<bool>();
            // Refuses a customer number that already exists, so a repeated upload of the same
            // customer is reported rather than inserted twice.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_gzcustomer_temp WHERE temp_cust_no = @no", P("@no", c.temp_cust_no))) > 0)
            {
                return result.SetError("客户编号[" + c.temp_cust_no + "]已存在！");
            }
            // Data is true only when InsertGZCustomer reports at least one inserted row.
            return result.SetData(InsertGZCustomer(c) > 0);
        }

        /// <summary>会员的挂账信息：会员资料、挂账额度vip_creditamt，及挂账金额gz_amt（GetGZVipAllAmt）</summary>
        public DataTable GetGZVipInfo(string cardId)
        {
            DataTable dt = Query("SELECT card_id, card_no, vip_name, mobile, card_type, ISNULL(vip_creditamt, 0) AS vip_creditamt FROM t_rm_vip_info WHERE card_id = @card",
                P("@card", cardId));
            // Added after the query, so the table carries this column even when no member matches.
            dt.Columns.Add("gz_amt", typeof(decimal));
            // Each row gets GetGZVipAllAmt for the requested cardId, not a value read from the
            // row.
            foreach (DataRow row in dt.Rows) row["gz_amt"] = GetGZVipAllAmt(cardId);
            dt.TableName = "GetGZVipInfo";
            return dt;
        }

        /// <summary>
        /// 挂账流水的短信通知：发到会员手机（有会员卡号时），否则挂账客户的电话；type为通知的业务（如“挂账”），写在短信里
        /// </summary>
        public void InsertGzSendMessage(string type, t_rm_gzcustomer gz)
        {
            // A SELECT of scalar subqueries with no FROM always returns one row, so Rows[0] below
            // exists. ISNULL prefers the member's largest non-empty mobile and falls back to the
            // customer's cust_tel.
            DataTable dt = Query("SELECT ISNULL((SELECT MAX(mobile) FROM t_rm_vip_info WHERE card_id = @card AND ISNULL(mobile, '') <> ''), " +
                "(SELECT cust_tel FROM t_rm_gzcustomer_temp WHERE temp_cust_no = @cust)) AS mobile, (SELECT branch_name FROM t_bd_branch_info WHERE branch_no = @branch) AS branch_name",
                P("@card", gz.card_id ?? ""), P("@cust", gz.cust_no ?? ""), P("@branch", gz.branch_no ?? ""));
            // The flow's pay_no goes in as the sheet number, so the text ends with the order
            // number.
            SendGzMessage(Str(dt.Rows[0]["mobile"]), gz.cust_name, Str(dt.Rows[0]["branch_name"]), type, gz.pay_amt, gz.pay_no, gz.oper_id);
        }

        /// <summary>挂账客户收款（UpdateGZFlow）的短信通知：每笔收款发到客户的电话；type为通知的业务（如“还款”）</summary>
        public void UpdateGzSendMessage(string type, string branch_no, string oper_id, List<ReceiveAccountFlow> flows)
        {
            // A null list sends nothing.
            foreach (ReceiveAccountFlow f in flows ?? new List<ReceiveAccountFlow>())
            {
                // The LEFT JOIN keeps the customer row even when the branch is unknown; the branch
                // name is then empty.
                DataTable dt = Query("SELECT c.cust_tel, c.cust_name, b.branch_name FROM t_rm_gzcustomer_temp c LEFT JOIN t_bd_branch_info b ON b.branch_no = @branch WHERE c.temp_cust_no = @cust",
                    P("@branch", branch_no ?? ""), P("@cust", f.cust_no ?? ""));
                // An unknown customer is logged and skipped, so later payments in the list are
                // still notified.
                if (dt.Rows.Count == 0)
                {
                    Logger.Error("挂账短信：客户[" + f.cust_no + "]不存在，操作员" + oper_id);
                    continue;
                }
                // No sheet number is passed, so payment texts carry no order suffix.
                SendGzMessage(Str(dt.Rows[0]["cust_tel"]), Str(dt.Rows[0]["cust_name"]), Str(dt.Rows[0]["branch_name"]), type, f.receive_amt, null, oper_id);
            }
        }

        private static void SendGzMessage(string mobile, string custName, string branchName, string type, decimal amt, string sheetNo, string operId)
        {
            // The amount uses two decimals, so 12.5 prints as 12.50; the order suffix appears only
            // when sheetNo is non-empty.
            string content = string.Format("{0}：您于{1:yyyy-MM-dd HH:mm}在{2}{3}{4:0.00}元{5}。", custName, DateTime.Now, branchName, type, amt,
                string.IsNullOrEmpty(sheetNo) ? "" : "，单号" + sheetNo);
            string message = string.Empty;
            // With an empty number the service is never called; both that case and a false return
            // are logged with the text, and the caller gets no signal.
            if (mobile.Length == 0 || !new JalviNo.CalteNo.Application.Common.CommonAppService().SendMessageByJxt(content, mobile, ref message))
            {
                Logger.Error(string.Format("挂账短信未发出（操作员{0}，手机{1}）：{2} {3}", operId, mobile, content, message));
            }
        }

        #endregion

        #region 会员赠品

        /// <summary>
        /// 结单后领取赠品：每条赠品（flow_id）改为已领，记领取人、门店与小票号；有一条不是待领的则都不改。Data为改的条数
        /// </summary>
        public Result<int> UpdateVipGiftGoodsStatus(List<t_rm_giftgoodsvip> giftGoodsList)
        {
            var result = new Result<int>();
            // A null or empty list is an error, not a success with zero changes.
            if (giftGoodsList == null || giftGoodsList.Count == 0) return result.SetError("没有要领取的赠品！");
            try
            {
                InTransaction((conn, trans) =>
                {
                    foreach (t_rm_giftgoodsvip g in giftGoodsList)
                    {
                        // ISNULL treats a missing status as "0", so new gifts count as pending.
                        // The status condition also makes a repeated flow_id in the list fail on
                        // its second update.
                        if (Exec(conn, trans, "UPDATE t_rm_vip_gift_goods SET gift_status = '1', get_oper = @oper, get_branch = @branch, get_date = GETDATE(), flow_no = @flow " +
                            "WHERE flow_id = @id AND ISNULL(gift_status, '0') = '0'", P("@oper", g.get_oper), P("@branch", g.get_branch), P("@flow", g.flow_no), P("@id", g.flow_id)) == 0)
                        {
                            // Throwing leaves the delegate and stops the remaining updates;
                            // InTransaction's handling of the exception decides whether earlier
                            // updates in the list are kept.
                            throw new InvalidOperationException("赠品[" + g.flow_id + "]不存在或已领取！");
                        }
                    }
                });
            }
            catch (InvalidOperationException ex)
            {
                return result.SetError(ex.Message);
            }
            // Every update changed at least one row to get here, so the list count is the number
            // of gifts taken.
            return result.SetData(giftGoodsList.Count);
        }

        /// <summary>小票是否领过赠品</summary>
        public bool hasGiftGoods(string flowNo)
        {
            // Only taken gifts (status "1") count; pending gifts on the same flow are ignored.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_gift_goods WHERE flow_no = @flow AND gift_status = '1'", P("@flow", flowNo))) > 0;
        }

        #endregion
    }
}
