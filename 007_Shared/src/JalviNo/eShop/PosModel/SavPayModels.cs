/*
 * Request and reply shapes for queued stored-value card payments from a POS. A payment is
 * identified by branch, POS, flow number and payment number, and replies give per-payment results
 * with a StoredFlag and the card's remaining balance. A check request lists the payment numbers of
 * one flow number. The file also holds an order-state reply and a two-table upload of DataTables.
 */
using System;
using System.Collections.Generic;

namespace JalviNo.eShop.PosModel
{
    /// <summary>
    /// 排队储值支付的结果：ALLSUCCESS全部成功，PARTSUCCESS部分成功，FAILURE失败
    /// </summary>
    public enum StoredFlag
    {
        /// <summary>
        /// FAILURE is 0, so a flag that was never set reads as failure.
        /// </summary>
        FAILURE = 0,
        ALLSUCCESS = 1,
        PARTSUCCESS = 2
    }

    /// <summary>
    /// 排队储值支付：收款机提交的一笔储值卡付款（流水号flow_no的第pay_num笔）
    /// </summary>
    [Serializable]
    public class t_rm_vip_savpay_temp
    {
        public string branch_no { get; set; }
        public string pos_id { get; set; }
        public string flow_no { get; set; }
        /// <summary>
        /// Nullable here, unlike StoredSavDTO.pay_num, so a submission may leave it out.
        /// </summary>
        public int? pay_num { get; set; }
        public string card_id { get; set; }
        public string card_no { get; set; }
        /// <summary>
        /// decimal keeps currency amounts exact.
        /// </summary>
        public decimal pay_amt { get; set; }
        public string oper_id { get; set; }
    }

    /// <summary>一笔排队储值支付的记账结果</summary>
    public class StoredSavDTO
    {
        public string flow_no { get; set; }
        public int pay_num { get; set; }
        public string card_id { get; set; }
        public decimal pay_amt { get; set; }
        public decimal residual_amt { get; set; }
        public StoredFlag flag { get; set; }
    }

    /// <summary>提交排队储值支付</summary>
    [Serializable]
    public class SavPaySubmitParam
    {
        public t_rm_vip_savpay_temp savPay { get; set; }
    }

    /// <summary>提交排队储值支付的应答（含付款后的卡信息）</summary>
    public class SavPaySubmitResult
    {
        /// <summary>
        /// Property names here are the serialized field names, so renaming one changes what the POS
        /// and server exchange.
        /// </summary>
        public bool success { get; set; }
        public string message { get; set; }
        public StoredFlag flag { get; set; }
        public StoredSavDTO Row { get; set; }
        public SavPayCardResult CardReault { get; set; }
    }

    /// <summary>检查一个流水号的储值支付是否都已记账</summary>
    [Serializable]
    public class CheckSavPayParam
    {
        public string flow_no { get; set; }
        public List<int> pay_nums { get; set; }
    }

    /// <summary>检查储值支付的应答：每笔一行，flag为总的结果</summary>
    public class SavPayResult
    {
        public bool success { get; set; }
        public string message { get; set; }
        public StoredFlag flag { get; set; }
        public List<SavPaySubmitResult> Rows { get; set; }
    }

    /// <summary>查询会员卡的储值信息</summary>
    [Serializable]
    public class SavPayCardParam
    {
        public string card_id { get; set; }
    }

    /// <summary>会员卡的储值信息</summary>
    public class SavPayCardResult
    {
        public string card_id { get; set; }
        public string card_no { get; set; }
        public string vip_name { get; set; }
        public string card_status { get; set; }
        public decimal residual_amt { get; set; }
        public string flow_no { get; set; }
        /// <summary>
        /// pay_num is decimal here but int in StoredSavDTO and CheckSavPayParam, so copying between
        /// them needs a conversion.
        /// </summary>
        public decimal pay_num { get; set; }
    }
}

namespace JalviNo.eShop.PosModel
{
    /// <summary>外卖订单状态查询的结果：订单状态与退款状态</summary>
    public class QueryOrderStateResultDto
    {
        public string Status { get; set; }
        public string refundStatus { get; set; }
    }
}

namespace JalviNo.eShop.PosModel
{
    /// <summary>POS提交的两张表</summary>
    [System.Serializable]
    public class TwoDataTableDto
    {
        /// <summary>
        /// DataTable is serializable, so these tables can pass through the binary format of
        /// DataTableConvertor.
        /// </summary>
        public System.Data.DataTable dataTableOne { get; set; }
        public System.Data.DataTable dataTableTwo { get; set; }
        public string checkdata { get; set; }
    }
}
