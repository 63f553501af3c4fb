/*
 * A flat serializable record of one stored-value card top-up from the POS: fields for store,
 * cashier, shift, sheet and card identify it, and the rest give the amounts, the payment and the
 * bonus details.
 */
using System;

namespace JalviNo.eShop.PosModel.vip
{
    /// <summary>
    /// POS提交的储值卡充值（现金充值、充值撤销）
    /// </summary>
    [Serializable]
    public class SavCardAddAmtByRMBDTO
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
        /// strRemainAmt, sendCnt and sendAmt are strings while the other amounts are decimal, so
        /// arithmetic on them needs a conversion such as ParamsConvertor.ConvertToDecimal, which
        /// gives null for empty text.
        /// </summary>
        public string strRemainAmt { get; set; }
        public decimal payAmt { get; set; }
        public string payType { get; set; }
        public string payCardNum { get; set; }
        public string sendCnt { get; set; }
        public string sendAmt { get; set; }
        public string memoType { get; set; }
        public string sendCode { get; set; }
        public int sendGiftQty { get; set; }
        public int sendGiftCnt { get; set; }
        public string saleId { get; set; }
        public bool isSpecSav { get; set; }
        public decimal specAccNum { get; set; }
        public string voucherNo { get; set; }
        public string memo { get; set; }
        /// <summary>原付款流水号</summary>
        public string other { get; set; }
    }
}
