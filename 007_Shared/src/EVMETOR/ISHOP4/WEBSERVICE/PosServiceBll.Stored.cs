/*
 * Handles member stored value: balances, card payments and refunds, change deposits, small-balance
 * clearing, recharge entry points, recharge reversal, recharge rules and settlement of recharge
 * debts. Balances are kept encrypted in t_rm_vip_info.residual_amt. Residual decrypts them, and
 * ChangeBalance is the only code here that rewrites one: it adds a signed amount, refuses to go
 * below zero, and logs a t_rm_vip_savelist row with an oper_type code. Those codes link the
 * methods: 'P' payments and 'B' refunds are summed to cap a refund, and 'I' and 'R' rows gate a
 * reversal. When bIsStudy is set, balances are computed without writing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL.Vip;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS的储值业务：储值余额、储值支付与退回、充值（含赠送）、冲正、充值规则、充值欠款
    /// </summary>
    public partial class PosServiceBll
    {
        /// <summary>储值余额：residual_amt存放加密的金额（见AmtDeEncrypt），空值为0</summary>
        private static decimal Residual(object cipher)
        {
            return AmtDeEncrypt.Decrypt(Str(cipher));
        }

        /// <summary>查询结果中的储值余额列（加密）换成金额</summary>
        private static DataTable ShowResidual(DataTable dt, string column = "residual_amt")
        {
            foreach (DataRow row in dt.Rows)
            {
                // Each cipher is replaced in place by its decrypted amount as text with two
                // decimals (12.5 becomes "12.50"), and the same table is returned.
                row[column] = Residual(row[column]).ToString("0.00");
            }
            return dt;
        }

        /// <summary>会员卡储值余额（按卡号或卡面号），卡不存在时为0</summary>
        public decimal GetResidualAmtByVip(string cardid)
        {
            // The value is matched against both card_id and card_no, so either number works.
            return Residual(Scalar("SELECT residual_amt FROM t_rm_vip_info WHERE card_id = @card OR card_no = @card", P("@card", cardid)));
        }

        /// <summary>
        /// 改变储值余额并记储值流水：amt为正时加，为负时扣（余额不足时不扣，返回-1）；返回改后的余额
        /// </summary>
        private static decimal ChangeBalance(SqlConnection conn, SqlTransaction trans, string cardId, string cardNo, decimal amt, string flowNo, string operType,
            string des, string branchNo, string operId, string saleId)
        {
            // A null or empty cardNo disables the card_no check; otherwise card_id and card_no
            // must belong to the same row.
            object cipher = Scalar(conn, trans, "SELECT residual_amt FROM t_rm_vip_info WHERE card_id = @card AND (@no = '' OR card_no = @no)",
                P("@card", cardId), P("@no", cardNo ?? ""));
            // Example: a balance of 30 with amt −50 gives −20. That returns −1 and writes nothing;
            // amt −20 leaves 10.
            decimal remain = Residual(cipher) + amt;
            if (cipher == null || remain < 0) return -1m;
            // The new balance is encrypted again before it is stored.
            Exec(conn, trans, "UPDATE t_rm_vip_info SET residual_amt = @res WHERE card_id = @card", P("@res", AmtDeEncrypt.Encrypt(remain)), P("@card", cardId));
            // sav_amt keeps the sign of amt, so payments are stored negative and deposits
            // positive. The SUM queries in SavCardAddAmt and GetVipCurConsumeAcc rely on this.
            Exec(conn, trans, "INSERT INTO t_rm_vip_savelist (card_id, flow_no, oper_type, com_flag, ope_date, oper_des, sav_amt, branch_no, oper_id, sale_id) " +
                "VALUES (@card, @flow, @type, '1', GETDATE(), @des, @amt, @branch, @oper, @sale)",
                P("@card", cardId), P("@flow", flowNo ?? ""), P("@type", operType), P("@des", des), P("@amt", amt), P("@branch", branchNo ?? ""), P("@oper", operId ?? ""), P("@sale", saleId ?? ""));
            return remain;
        }

        /// <summary>储值卡密码是否相符</summary>
        private static bool CheckCardPass(string cardId, string password)
        {
            // The supplied password is trimmed and null becomes empty; the stored value is
            // compared as text.
            return Str(Scalar("SELECT pass FROM t_rm_vip_info WHERE card_id = @card", P("@card", cardId))) == (password ?? string.Empty).Trim();
        }

        #region 储值支付

        /// <summary>
        /// 储值卡付款：需要密码时校验密码，扣储值余额payAmt并记储值流水；练习模式不记账。返回付款后的余额，失败时为-1并在mess中说明
        /// </summary>
        public decimal SavCardPlusAmt(string branchNo, bool isManageByArea, string cardId, string cardNo, string password, decimal payAmt, bool bPayNeedPass, string flowNO,
            string cashierNo, bool bIsStudy, DataTable dtTendVipInfo, string PayCardNum, ref string mess)
        {
            // Delegates to SavCardPlusAmt2 and splits its result into the return value and mess.
            ExecuteResult<decimal> r = SavCardPlusAmt2(branchNo, isManageByArea, cardId, cardNo, password, payAmt, bPayNeedPass, flowNO, cashierNo, bIsStudy, null, PayCardNum);
            mess = r.Message;
            return r.Data;
        }

        /// <summary>储值卡付款（见SavCardPlusAmt），Data为付款后的余额，失败时为-1</summary>
        public ExecuteResult<decimal> SavCardPlusAmt2(string branchNo, bool isManageByArea, string cardId, string cardNo, string password, decimal payAmt, bool bPayNeedPass,
            string flowNO, string cashierNo, bool bIsStudy, DataSet ds, string PayCardNum)
        {
            // Data starts at −1, so every early return below reports failure.
            var result = new ExecuteResult<decimal> { Data = -1m };
            // State 0 means the card can be used; any other state is turned into text by
            // VipStateText.
            int state = CheckVipExistByCardNo(cardId, true);
            if (state != 0)
            {
                result.Message = "会员卡[" + cardId + "]" + VipStateText(state);
                return result;
            }
            // When cards are managed by area, the card's home branch_no must equal the paying
            // branch.
            if (isManageByArea && Str(Scalar("SELECT branch_no FROM t_rm_vip_info WHERE card_id = @card", P("@card", cardId))) != branchNo)
            {
                result.Message = "会员卡[" + cardId + "]不能在本门店使用！";
                return result;
            }
            if (bPayNeedPass && !CheckCardPass(cardId, password))
            {
                result.Message = "会员卡密码错误！";
                return result;
            }
            if (bIsStudy)
            {
                // In bIsStudy mode the balance minus payAmt is computed but not stored; a negative
                // result marks failure.
                result.Data = GetResidualAmtByVip(cardId) - payAmt;
                result.Success = result.Data >= 0;
                return result;
            }
            InTransaction((conn, trans) =>
            {
                // payAmt is negated so ChangeBalance deducts it, logged as oper_type 'P' with
                // PayCardNum appended to the description.
                result.Data = ChangeBalance(conn, trans, cardId, cardNo, -payAmt, flowNO, "P", "POS储值支付" + (PayCardNum ?? ""), branchNo, cashierNo, "");
            });
            result.Success = result.Data >= 0;
            // Every −1 from ChangeBalance is reported as insufficient balance, including a card_id
            // and card_no mismatch.
            if (!result.Success) result.Message = "会员卡[" + cardId + "]储值余额不足！";
            return result;
        }

        private static string VipStateText(int state)
        {
            // Codes not listed here, such as 3, fall to the generic text.
            switch (state)
            {
                case -1: return "不存在！";
                case 1: return "已过期！";
                case 2: return "已停止使用！";
                case 4: return "已暂停使用！";
                default: return "不能使用！";
            }
        }

        /// <summary>会员最后一笔储值支付的流水号</summary>
        public string LastFlowNoWithVipPLUSSale(string cardId)
        {
            // flow_id DESC picks the most recently logged 'P' row for the card.
            return Str(Scalar("SELECT TOP 1 flow_no FROM t_rm_vip_savelist WHERE card_id = @card AND oper_type = 'P' ORDER BY flow_id DESC", P("@card", cardId)));
        }

        /// <summary>
        /// 撤销储值付款（退回储值）：把原付款流水flowNO上已扣的金额（不超过addAmt）退回卡上；练习模式不记账。返回退回后的余额，失败时为-1
        /// </summary>
        public decimal SavCardAddAmt(string branchNo, bool isManageByArea, string cardId, string cardNo, decimal addAmt, string flowNO, string cashierN0, int oriPayNum,
            bool bIsStudy, string payCardNum, DataTable dtTendVipInfo, ref string mess)
        {
            // 'P' rows are negative and 'B' rows positive, so the negated sum is what is still
            // refundable. Example: a −50 payment and an earlier +20 refund give 30, so an addAmt
            // of 40 is refused.
            decimal paid = -Dec(Scalar("SELECT ISNULL(SUM(sav_amt), 0) FROM t_rm_vip_savelist WHERE card_id = @card AND flow_no = @flow AND oper_type IN ('P', 'B')",
                P("@card", cardId), P("@flow", flowNO)));
            if (addAmt > paid)
            {
                mess = "退回金额超过此流水已付的储值金额！";
                return -1m;
            }
            return RefundToCard(branchNo, cardId, cardNo, addAmt, flowNO, cashierN0, bIsStudy, "撤销储值付款", ref mess);
        }

        private decimal RefundToCard(string branchNo, string cardId, string cardNo, decimal addAmt, string flowNO, string cashierNo, bool bIsStudy, string des, ref string mess)
        {
            // Only a missing card (−1) is rejected here; other card states can still receive money
            // back.
            if (CheckVipExistByCardNo(cardId, true) == -1)
            {
                mess = "会员卡[" + cardId + "]不存在！";
                return -1m;
            }
            // In bIsStudy mode the would-be balance is returned without writing.
            if (bIsStudy) return GetResidualAmtByVip(cardId) + addAmt;
            decimal remain = -1m;
            // Refunds are logged as oper_type 'B' with a positive addAmt, which SavCardAddAmt
            // counts against later refunds.
            InTransaction((conn, trans) => { remain = ChangeBalance(conn, trans, cardId, cardNo, addAmt, flowNO, "B", des, branchNo, cashierNo, ""); });
            // A −1 from ChangeBalance is reported here as a card_id and card_no mismatch.
            if (remain < 0) mess = "会员卡[" + cardId + "]卡号与卡面号不符！";
            return remain;
        }

        /// <summary>退货退回储值：退货金额addAmt加回卡上，Data为退回后的余额，失败时为-1</summary>
        public ExecuteResult<decimal> SavCardRerutnAddAmt(string branchNo, bool isManageByArea, string cardId, string cardNo, decimal addAmt, string flowNO, string cashierN0,
            bool bIsStudy, DataTable dtTendVipInfo, string payCardNum, ref string mess)
        {
            // Unlike SavCardAddAmt, there is no cap against the original payment; addAmt goes
            // straight to RefundToCard.
            decimal remain = RefundToCard(branchNo, cardId, cardNo, addAmt, flowNO, cashierN0, bIsStudy, "退货退回储值" + (payCardNum ?? ""), ref mess);
            return new ExecuteResult<decimal> { Success = remain >= 0, Data = remain, Message = mess };
        }

        /// <summary>退货退回储值（见SavCardRerutnAddAmt）</summary>
        public ExecuteResult<decimal> SavCardRerutnAddAmt2(string branchNo, bool isManageByArea, string cardId, string cardNo, decimal addAmt, string flowNO, string cashierN0,
            bool bIsStudy, DataSet ds, string payCardNum, ref string mess)
        {
            return SavCardRerutnAddAmt(branchNo, isManageByArea, cardId, cardNo, addAmt, flowNO, cashierN0, bIsStudy, null, payCardNum, ref mess);
        }

        /// <summary>
        /// 流水是否已付款：payList（付款方式1#付款方式2#）中各方式在此流水上的付款合计等于payAmt
        /// </summary>
        public bool CheckSavPay(string flowNO, string payList, decimal payAmt)
        {
            var ps = new List<SqlParameter> { P("@flow", flowNO) };
            // Example: "01#02#" becomes "01,02" for InList. Rows of 60 on way 01 and 40 on way 02
            // then match a payAmt of 100.
            string ways = InList(string.Join(",", (payList ?? "").Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries)), "w", ps);
            // An empty pay-way list returns false without querying.
            if (ways.Length == 0) return false;
            decimal paid = Dec(Scalar("SELECT ISNULL(SUM(pay_amount), 0) FROM t_rm_payflow WHERE flow_no = @flow AND pay_way IN (" + ways + ")", ps.ToArray()));
            // A zero total never counts as paid, even when payAmt is 0.
            return paid != 0 && paid == payAmt;
        }

        /// <summary>
        /// 卡的实时消费：dtMaster第一行的card_id在今日（isStore时限本门店branch_no）的储值消费合计加上dtDetail的本次金额（sale_money）
        /// </summary>
        public decimal GetVipCurConsumeAcc(DataTable dtMaster, DataTable dtDetail, bool isStore, ref string strMess)
        {
            if (dtMaster == null || dtMaster.Rows.Count == 0 || !dtMaster.Columns.Contains("card_id"))
            {
                strMess = "没有会员卡资料！";
                return 0m;
            }
            DataRow m = dtMaster.Rows[0];
            // Without a branch_no column the branch is empty; with isStore set, that matches only
            // rows whose branch_no is empty.
            string branch = dtMaster.Columns.Contains("branch_no") ? Str(m["branch_no"]) : string.Empty;
            // Today's 'P' rows are negative, so the negated sum is today's spend. Example: −30 and
            // −20 give 50, and a sale_money of 15 below brings the result to 65.
            decimal used = -Dec(Scalar("SELECT ISNULL(SUM(sav_amt), 0) FROM t_rm_vip_savelist WHERE card_id = @card AND oper_type = 'P' AND ope_date >= @today " +
                "AND (@store = 0 OR branch_no = @branch)", P("@card", Str(m["card_id"])), P("@today", DateTime.Today), P("@store", isStore ? 1 : 0), P("@branch", branch)));
            if (dtDetail != null && dtDetail.Columns.Contains("sale_money"))
            {
                foreach (DataRow row in dtDetail.Rows) used += Dec(row["sale_money"]);
            }
            return used;
        }

        /// <summary>找零存入会员卡（payWay为付款方式）：卡上余额加payAmt</summary>
        public bool UpdateVipChangeAmt(string payWay, string cardId, decimal payAmt)
        {
            decimal remain = -1m;
            // An empty cardNo skips the card_no check. The change goes in as oper_type 'C', and
            // branch and operator are left blank.
            InTransaction((conn, trans) => { remain = ChangeBalance(conn, trans, cardId, "", payAmt, "", "C", "找零存入" + (payWay ?? ""), "", "", ""); });
            return remain >= 0;
        }

        /// <summary>小额清零：卡上余额为decOldAmt时改为decRemainAmt，记储值流水</summary>
        public bool CardSmallAmtByRMB(string branchNo, string cashierNo, string cardNo, decimal decOldAmt, decimal decRemainAmt, string memo)
        {
            // The card can be given by card_id or card_no; the matching row's card_id is used for
            // the update.
            DataTable card = Query("SELECT card_id, residual_amt FROM t_rm_vip_info WHERE card_id = @card OR card_no = @card", P("@card", cardNo));
            // The decrypted balance must equal decOldAmt exactly, otherwise nothing is written.
            if (card.Rows.Count == 0 || Residual(card.Rows[0]["residual_amt"]) != decOldAmt) return false;
            string cardId = Str(card.Rows[0]["card_id"]);
            decimal remain = -1m;
            // The change is the difference between the two amounts. For example, old 0.35 and
            // remain 0 gives −0.35, logged as oper_type 'S'.
            InTransaction((conn, trans) => { remain = ChangeBalance(conn, trans, cardId, "", decRemainAmt - decOldAmt, "", "S", "小额清零 " + (memo ?? ""), branchNo, cashierNo, ""); });
            return remain >= 0;
        }

        #endregion

        #region 充值

        /// <summary>现金充值并赠送金额sendAmt与次数sendCnt</summary>
        public bool SavCardAddAmtByRMB(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc,
            string strRemainAmt, decimal payAmt, string payType, string payCardNum, string sendCnt, string sendAmt, string checkdata)
        {
            // Fills the extra arguments of the longer overload with empty strings and zeros.
            return SavCardAddAmtByRMB(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt, addAcc, strRemainAmt, payAmt, payType, payCardNum, sendCnt, sendAmt,
                string.Empty, string.Empty, 0, 0, string.Empty, checkdata);
        }

        /// <summary>
        /// 充值（memoType为充值方式，记入储值流水的说明）：充值并赠送计次服务snedCode（见SavCardAddAmtByRMBForWeight）
        /// </summary>
        public bool SavCardAddAmtByRMB(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc,
            string strRemainAmt, decimal payAmt, string payType, string payCardNum, string sendCnt, string sendAmt, string memoType, string snedCode, int sendGiftQty,
            int sendGiftCnt, string saleId, string checkdata)
        {
            // Argument order differs from this method's: sendCnt and sendAmt move after
            // sendGiftCnt, and memoType and checkdata are joined into one text.
            return SavCardAddAmtByRMBForWeight(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt, addAcc, strRemainAmt, payAmt, payType, payCardNum,
                snedCode, sendGiftQty, sendGiftCnt, sendCnt, sendAmt, saleId, (memoType ?? "") + (checkdata ?? ""));
        }

        /// <summary>充值（请求对象）</summary>
        public bool SavCardAddAmtByRMB2(SavCardAddRequest r, string checkdata)
        {
            // Unpacks the request object into the positional overload.
            return SavCardAddAmtByRMB(r.storeNo, r.cashierNO, r.shiftNumber, r.sheetNo, r.cardId, r.cardNo, r.addAmt, r.addAcc, r.strRemainAmt, r.payAmt, r.payType, r.payCardNum,
                r.sendCnt, r.sendAmt, r.memoType, r.snedCode, r.sendGiftQty, r.sendGiftCnt, r.saleId, checkdata);
        }

        /// <summary>
        /// 充值（新）：卡的会员类型须为card_type；txtGiftAmt为赠送金额，与充值金额一起加到储值余额上
        /// </summary>
        public bool SavCardAddAmtByRMBNew(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc,
            string strRemainAmt, decimal payAmt, string payType, string payCardNum, string sendCnt, string sendAmt, string memoType, string snedCode, int sendGiftQty,
            int sendGiftCnt, string saleId, string txtGiftAmt, string tbxSavAmt, string card_type, string checkdata)
        {
            // The card type is checked only when card_type is given; a mismatch returns false
            // before anything is written.
            if (!string.IsNullOrEmpty(card_type) &&
                Str(Scalar("SELECT card_type FROM t_rm_vip_info WHERE card_id = @card", P("@card", cardId))) != card_type)
            {
                return false;
            }
            // The gift amount is added to the recharge amount. Example: addAmt 100 with txtGiftAmt
            // "20" sends 120.
            return SavCardAddAmtByRMB(storeNo, cashierNO, shiftNumber, sheetNo, cardId, cardNo, addAmt + SIConverter.TryDec(txtGiftAmt), addAcc, strRemainAmt, payAmt,
                payType, payCardNum, sendCnt, sendAmt, memoType, snedCode, sendGiftQty, sendGiftCnt, saleId, checkdata);
        }

        /// <summary>充值（新，请求对象）</summary>
        public bool SavCardAddAmtByRMBNew2(SavCardAddRequest r, string checkdata)
        {
            return SavCardAddAmtByRMBNew(r.storeNo, r.cashierNO, r.shiftNumber, r.sheetNo, r.cardId, r.cardNo, r.addAmt, r.addAcc, r.strRemainAmt, r.payAmt, r.payType,
                r.payCardNum, r.sendCnt, r.sendAmt, r.memoType, r.snedCode, r.sendGiftQty, r.sendGiftCnt, r.saleId, r.txtGiftAmt, r.tbxSavAmt, r.card_type, checkdata);
        }

        /// <summary>
        /// 充值冲正：原充值单voucherNo须存在且未冲正；扣回储值addAmt（余额不足时失败）、积分addAcc，记冲正流水与负的收款流水
        /// </summary>
        public bool SavCardInverseAmt(string storeNo, string cashierNO, string shiftNumber, string sheetNo, string cardId, string cardNo, decimal addAmt, decimal addAcc,
            string strRemainAmt, decimal payAmt, string payType, string payCardNum, string memoType, string saleId, bool isSpecSav, decimal specAccNum, string voucherNo,
            string memo, string checkdata, string payFlowNo)
        {
            // The voucher must have an 'I' row for this card and no 'R' row already carrying it as
            // voucher_no; this keeps a recharge from being reversed twice.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_savelist WHERE card_id = @card AND flow_no = @voucher AND oper_type = 'I'", P("@card", cardId), P("@voucher", voucherNo))) == 0 ||
                Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_savelist WHERE card_id = @card AND voucher_no = @voucher AND oper_type = 'R'", P("@card", cardId), P("@voucher", voucherNo))) > 0)
            {
                return false;
            }
            bool ok = false;
            InTransaction((conn, trans) =>
            {
                // A return here leaves only the lambda; ok stays false, so the method reports
                // failure when the balance cannot cover addAmt.
                decimal remain = ChangeBalance(conn, trans, cardId, cardNo, -addAmt, sheetNo, "R", "充值冲正 " + (memo ?? ""), storeNo, cashierNO, saleId);
                if (remain < 0) return;
                // Stamps the new 'R' row with voucherNo, which is the row the duplicate check
                // above looks for next time.
                Exec(conn, trans, "UPDATE t_rm_vip_savelist SET voucher_no = @voucher WHERE flow_no = @sheet AND card_id = @card AND oper_type = 'R'",
                    P("@voucher", voucherNo), P("@sheet", sheetNo), P("@card", cardId));
                // Special stored-value reversals remove specAccNum points, and all others remove
                // addAcc.
                Exec(conn, trans, "UPDATE t_rm_vip_info SET acc_num = ISNULL(acc_num, 0) - @acc WHERE card_id = @card", P("@acc", isSpecSav ? specAccNum : addAcc), P("@card", cardId));
                // The receipt is logged as sell_way 'D' with both amounts negated.
                Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, sale_amount, pay_amount, oper_date, branch_no, pay_way, oper_id, sale_man, memo) " +
                    "VALUES (@sheet, @card, 'D', @amt, @pay, GETDATE(), @branch, @way, @cashier, @sale, @memo)",
                    P("@sheet", sheetNo), P("@card", cardId), P("@amt", -addAmt), P("@pay", -payAmt), P("@branch", storeNo), P("@way", payType ?? ""), P("@cashier", cashierNO),
                    P("@sale", saleId ?? ""), P("@memo", payCardNum ?? ""));
                ok = true;
            });
            return ok;
        }

        /// <summary>赠送购物券金额：会员的购物券余额GWQAmt加sendGWQAmt</summary>
        public bool PaySendGWQAmt(string cardId, string cardNo, string branchNo, string flowNO, string cashierNO, decimal sendGWQAmt)
        {
            // Both card_id and card_no must match; the result is true only when a row was updated.
            return Exec("UPDATE t_rm_vip_info SET GWQAmt = ISNULL(GWQAmt, 0) + @amt WHERE card_id = @card AND card_no = @no",
                P("@amt", sendGWQAmt), P("@card", cardId), P("@no", cardNo)) > 0;
        }

        /// <summary>
        /// 充值赠券校验：券sendCertCode须存在，会员已领张数加上本次（sendCertQty份×sendCertCnt张）不超过券的每人限领数；通过时为空
        /// </summary>
        public string ResidualGiftValidate(string cardId, string sendCertCode, int sendCertQty, int sendCertCnt)
        {
            DataTable cert = Query("SELECT cert_code, limit_num FROM t_rm_cert_info WHERE cert_code = @code", P("@code", sendCertCode));
            if (cert.Rows.Count == 0) return "券[" + sendCertCode + "]不存在！";
            // limit_num is read as a decimal and converted to int; a limit of 0 or less means
            // unlimited.
            int limit = Convert.ToInt32(Dec(cert.Rows[0]["limit_num"]));
            int got = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_gift_cert WHERE card_id = @card AND cert_code = @code", P("@card", cardId), P("@code", sendCertCode)));
            // Example: limit 5 with 3 already received allows 1 × 2 (total 5) but rejects 1 × 3
            // (total 6).
            if (limit > 0 && got + sendCertQty * sendCertCnt > limit)
            {
                return "券[" + sendCertCode + "]每人限领" + limit + "张，会员已领" + got + "张！";
            }
            // An empty string signals that validation passed.
            return string.Empty;
        }

        #endregion

        #region 充值规则

        private const string SaveSetColumns = "flow_id, branch_no, vip_type, save_amt, send_amt, send_acc, send_cnt, cert_code, cert_qty, certbag_id, certbag_qty, save_way, begin_date, end_date, memo";

        /// <summary>
        /// 可用的充值规则：门店（为空时不限）、会员类型（为空时不限）相符，在有效期内，充值金额不低于规则金额；按规则金额从高到低。flowId不为空时只取此规则
        /// </summary>
        internal static DataTable SaveSetQuery(decimal rechareAmt, string branchNo, string vipType, decimal? flowId)
        {
            // A rule with an empty branch or member type applies to all. Only rules whose save_amt
            // is at most the recharge are kept, highest first. Example: with rules at 100 and 500,
            // a recharge of 300 matches only 100, and 600 puts 500 first.
            return Query("SELECT " + SaveSetColumns + " FROM t_rm_vip_saveset WHERE (ISNULL(branch_no, '') = '' OR branch_no = @branch) " +
                "AND (ISNULL(vip_type, '') = '' OR vip_type = @type) AND begin_date <= GETDATE() AND end_date >= GETDATE() AND save_amt <= @amt " +
                (flowId.HasValue ? "AND flow_id = @flow " : "") + "ORDER BY save_amt DESC, flow_id",
                P("@branch", branchNo ?? ""), P("@type", vipType ?? ""), P("@amt", rechareAmt), P("@flow", flowId ?? 0m));
        }

        /// <summary>充值可用的规则</summary>
        public DataTable GetUsedRechargeType(decimal RechareAmt, string BranchNo, string vip_type)
        {
            return SaveSetQuery(RechareAmt, BranchNo, vip_type, null);
        }

        /// <summary>按充值金额适用的规则赠送的金额</summary>
        public decimal GetRechargeSentAmt(decimal RechareAmt, string BranchNo, string vip_type)
        {
            // With no matching rule, nothing is given.
            t_rm_vip_saveset s = GetRechargeSet(RechareAmt, 0, BranchNo, vip_type, null);
            return s == null ? 0m : s.send_amt;
        }

        /// <summary>按充值金额适用的规则赠送的积分，没有规则时为SendAcc</summary>
        public decimal GetRechargeSentAcc(decimal RechareAmt, decimal SendAcc, string branchNo, string vip_type)
        {
            t_rm_vip_saveset s = GetRechargeSet(RechareAmt, 0, branchNo, vip_type, null);
            // Without a matching rule, the caller's SendAcc is returned unchanged.
            return s == null ? SendAcc : s.send_acc;
        }

        /// <summary>按充值金额适用的规则赠送的次数</summary>
        public decimal GetRechargeSendCnt(decimal RechareAmt, decimal SendAcc, string branchNo, string vip_type)
        {
            t_rm_vip_saveset s = GetRechargeSet(RechareAmt, 0, branchNo, vip_type, null);
            return s == null ? 0m : s.send_cnt;
        }

        /// <summary>适用的充值规则（金额最高的一条）；SendAmt不为0时只取赠送金额相同的规则；没有时为null</summary>
        public t_rm_vip_saveset GetRechargeSet(decimal RechareAmt, decimal SendAmt, string BranchNo, string vip_type, decimal? flowId)
        {
            foreach (DataRow r in SaveSetQuery(RechareAmt, BranchNo, vip_type, flowId).Rows)
            {
                // When SendAmt is non-zero, the first rule with exactly that send_amt is taken, so
                // a lower rule can be chosen.
                if (SendAmt != 0 && Dec(r["send_amt"]) != SendAmt) continue;
                return ToSaveSet(r);
            }
            return null;
        }

        /// <summary>适用的充值规则（赠金额、积分或次数的规则）</summary>
        public t_rm_vip_saveset GetSaveSet(decimal RechareAmt, decimal SendAmt, string BranchNo, string vip_type, decimal? flowId)
        {
            return GetRechargeSet(RechareAmt, SendAmt, BranchNo, vip_type, flowId);
        }

        /// <summary>适用的领券规则（规则中有券包）</summary>
        public t_rm_vip_saveset GetRechargeCertBag(decimal RechareAmt, decimal SendAmt, string BranchNo, string vip_type, decimal? flowId)
        {
            foreach (DataRow r in SaveSetQuery(RechareAmt, BranchNo, vip_type, flowId).Rows)
            {
                // Returns the highest qualifying rule that names a coupon bag, skipping rules
                // without one.
                if (Str(r["certbag_id"]).Length > 0) return ToSaveSet(r);
            }
            return null;
        }

        private static t_rm_vip_saveset ToSaveSet(DataRow r)
        {
            // cert_qty and certbag_qty are converted from decimal with an int cast, which drops
            // fractions.
            return new t_rm_vip_saveset
            {
                flow_id = Dec(r["flow_id"]), branch_no = Str(r["branch_no"]), vip_type = Str(r["vip_type"]), save_amt = Dec(r["save_amt"]), send_amt = Dec(r["send_amt"]),
                send_acc = Dec(r["send_acc"]), send_cnt = Dec(r["send_cnt"]), cert_code = Str(r["cert_code"]), cert_qty = (int)Dec(r["cert_qty"]),
                certbag_id = Str(r["certbag_id"]), certbag_qty = (int)Dec(r["certbag_qty"]), save_way = Str(r["save_way"]), memo = Str(r["memo"]),
                begin_date = r["begin_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["begin_date"]),
                end_date = r["end_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["end_date"])
            };
        }

        #endregion

        #region 充值欠款

        /// <summary>充值单是否还有欠款（充值未付清）</summary>
        public bool ExistsRecPayDebt(string sheetNo)
        {
            // A debt counts as open while debt_amt exceeds paid_amt.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_vip_recpay_debt WHERE sheet_no = @sheet AND debt_amt > paid_amt", P("@sheet", sheetNo))) > 0;
        }

        /// <summary>会员在门店的充值欠款单（未付清的）</summary>
        public DataTable GetRecPayFlow(string branchNo, string cardId)
        {
            // remain_amt is computed in SQL; a null or empty branchNo lists open debts from every
            // branch.
            return Query("SELECT sheet_no, card_id, branch_no, debt_amt, paid_amt, debt_amt - paid_amt AS remain_amt, oper_date FROM t_vip_recpay_debt " +
                "WHERE card_id = @card AND (@branch = '' OR branch_no = @branch) AND debt_amt > paid_amt ORDER BY oper_date", P("@card", cardId), P("@branch", branchNo ?? ""));
        }

        /// <summary>
        /// 结算充值欠款：记结算单与明细，各欠款单的已付加上明细的付款额，dtPayFlow（pay_way、pay_amount）记收款流水
        /// </summary>
        public bool DoVipSettleAccounts(t_vip_recpay_master master, List<t_vip_recpay_detail> details, DataTable dtPayFlow)
        {
            InTransaction((conn, trans) =>
            {
                Exec(conn, trans, "INSERT INTO t_vip_recpay_master (sheet_no, branch_no, card_id, pay_amt, oper_id, oper_date, memo) VALUES (@sheet, @branch, @card, @amt, @oper, GETDATE(), @memo)",
                    P("@sheet", master.sheet_no), P("@branch", master.branch_no), P("@card", master.card_id), P("@amt", master.pay_amt), P("@oper", master.oper_id), P("@memo", master.memo ?? ""));
                // A null details list writes only the master row.
                foreach (t_vip_recpay_detail d in details ?? new List<t_vip_recpay_detail>())
                {
                    Exec(conn, trans, "INSERT INTO t_vip_recpay_detail (sheet_no, voucher_no, sheet_amt, pay_amt) VALUES (@sheet, @voucher, @samt, @pay)",
                        P("@sheet", master.sheet_no), P("@voucher", d.voucher_no), P("@samt", d.sheet_amt), P("@pay", d.pay_amt));
                    // Each detail increases the debt's paid_amt by its pay_amt; once paid_amt
                    // reaches debt_amt, the debt drops out of the open-debt queries.
                    Exec(conn, trans, "UPDATE t_vip_recpay_debt SET paid_amt = paid_amt + @pay WHERE sheet_no = @voucher", P("@pay", d.pay_amt), P("@voucher", d.voucher_no));
                }
                // A return here leaves only the lambda, so the master and details above are still
                // part of the same call.
                if (dtPayFlow == null) return;
                foreach (DataRow row in dtPayFlow.Rows)
                {
                    // Receipts are logged as sell_way 'E' under the settlement sheet number, one
                    // row per dtPayFlow row.
                    Exec(conn, trans, "INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, pay_amount, oper_date, branch_no, pay_way, oper_id) VALUES (@sheet, @card, 'E', @amt, GETDATE(), @branch, @way, @oper)",
                        P("@sheet", master.sheet_no), P("@card", master.card_id), P("@amt", Dec(row["pay_amount"])), P("@branch", master.branch_no), P("@way", Str(row["pay_way"])), P("@oper", master.oper_id));
                }
            });
            return true;
        }

        /// <summary>会员其他资料：期间内的储值流水（充值、付款、冲正）</summary>
        public DataTable VipFundsQuery(VipFundsQueryRequest request)
        {
            // A missing start date defaults to a fixed early date and a missing end date to now,
            // so leaving both empty lists the whole history.
            return Query("SELECT flow_id, card_id, flow_no, oper_type, sav_amt, branch_no, oper_id, ope_date, oper_des FROM t_rm_vip_savelist WHERE card_id = @card " +
                "AND (@branch = '' OR branch_no = @branch) AND ope_date >= @from AND ope_date <= @to ORDER BY flow_id",
                P("@card", request.card_id), P("@branch", request.branch_no ?? ""), P("@from", request.start_date ?? new DateTime(1900, 1, 1)), P("@to", request.end_date ?? DateTime.Now));
        }

        #endregion
    }
}
