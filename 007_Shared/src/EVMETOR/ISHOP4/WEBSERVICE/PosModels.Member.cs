/*
 * Serializable data holders for member stored-value work, with no logic of their own. They cover a
 * recharge rule that grants extra amount, points, counts and coupons for a saved amount, and a
 * card recharge request. They also hold the master and detail rows of a sheet that settles unpaid
 * recharges, and the filter of a member funds query. A settlement detail row belongs to its master
 * only through an equal sheet_no value, and its voucher_no names the recharge flow being settled.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 会员充值规则（充值送金额、积分、次数、券）
    /// </summary>
    [System.Serializable]
    public class t_rm_vip_saveset
    {
        public decimal flow_id { get; set; }
        public string branch_no { get; set; }
        public string vip_type { get; set; }
        /// <summary>
        /// The saved amount this rule applies to; the four send_ fields and the coupon fields below
        /// are what the rule grants for it.
        /// </summary>
        public decimal save_amt { get; set; }
        public decimal send_amt { get; set; }
        public decimal send_acc { get; set; }
        public decimal send_cnt { get; set; }
        public string cert_code { get; set; }
        public int cert_qty { get; set; }
        public string certbag_id { get; set; }
        public int certbag_qty { get; set; }
        public string save_way { get; set; }
        /// <summary>
        /// Nullable, so a rule may leave either end of its validity range unset.
        /// </summary>
        public DateTime? begin_date { get; set; }
        public DateTime? end_date { get; set; }
        public string memo { get; set; }
    }

    /// <summary>
    /// 储值卡充值请求（DES加密的JSON）
    /// </summary>
    public class SavCardAddRequest
    {
        public string storeNo { get; set; }
        public string cashierNO { get; set; }
        public string shiftNumber { get; set; }
        public string sheetNo { get; set; }
        public string cardId { get; set; }
        public string cardNo { get; set; }
        public decimal addAmt { get; set; }
        public decimal addAcc { get; set; }
        /// <summary>
        /// Text, unlike addAmt, addAcc and payAmt, so this value has to be parsed before any
        /// arithmetic.
        /// </summary>
        public string strRemainAmt { get; set; }
        public decimal payAmt { get; set; }
        public string payType { get; set; }
        public string payCardNum { get; set; }
        /// <summary>
        /// Amounts and counts in this block arrive as strings, while the gift quantities below are
        /// int.
        /// </summary>
        public string sendCnt { get; set; }
        public string sendAmt { get; set; }
        public string memoType { get; set; }
        public string snedCode { get; set; }
        public int sendGiftQty { get; set; }
        public int sendGiftCnt { get; set; }
        public string saleId { get; set; }
        public string txtGiftAmt { get; set; }
        public string tbxSavAmt { get; set; }
        public string card_type { get; set; }
    }
}

namespace EVMETOR.ISHOP4.MODEL.Vip
{
    /// <summary>
    /// 会员充值欠款结算单（主表）
    /// </summary>
    [System.Serializable]
    public class t_vip_recpay_master
    {
        public string sheet_no { get; set; }
        public string branch_no { get; set; }
        public string card_id { get; set; }
        /// <summary>
        /// Total settled on this sheet; each detail row carries its own share of it in pay_amt.
        /// </summary>
        public decimal pay_amt { get; set; }
        public string oper_id { get; set; }
        public string memo { get; set; }
    }

    /// <summary>
    /// 会员充值欠款结算单（明细：结算的充值流水）
    /// </summary>
    [System.Serializable]
    public class t_vip_recpay_detail
    {
        /// <summary>
        /// Equals the master's sheet_no; it is the only link from a detail row to its sheet.
        /// </summary>
        public string sheet_no { get; set; }
        public string voucher_no { get; set; }
        /// <summary>
        /// sheet_amt is the recharge flow's own amount and pay_amt the part this sheet settles, so
        /// the two can differ.
        /// </summary>
        public decimal sheet_amt { get; set; }
        public decimal pay_amt { get; set; }
    }

    /// <summary>
    /// 会员其他资料查询请求
    /// </summary>
    [System.Serializable]
    public class VipFundsQueryRequest
    {
        public string card_id { get; set; }
        public string branch_no { get; set; }
        /// <summary>
        /// Nullable, so either side of the date filter may be left open.
        /// </summary>
        public DateTime? start_date { get; set; }
        public DateTime? end_date { get; set; }
    }
}
