/*
 * Declares the serializable data shapes for count-based service cards across three namespaces.
 * They cover the card sheet, its plan, its consume, return and exchange flow, package upgrade and
 * approval requests, the package agreement sheet, a plain sheet approval request, a package
 * refund, and an account balance used for refunds. All are auto-properties with no logic: counts
 * and amounts are decimals, plan limits are ints, and flags and pay ways are strings. Every class
 * here except VipBalance carries [Serializable]. The two approval request classes have identical
 * property lists but sit in different namespaces, so callers must reference the right one.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 计次办卡单（主表）
    /// </summary>
    [Serializable]
    public class t_rm_vip_stored
    {
        public string sheet_no { get; set; }
        public string card_id { get; set; }
        public string server_no { get; set; }
        public string branch_no { get; set; }
        public decimal sheet_amt { get; set; }
        /// <summary>
        /// store_count, remain_count and remain_amt are independent decimals; nothing here keeps
        /// remain_count at or below store_count or above zero.
        /// </summary>
        public decimal store_count { get; set; }
        public decimal remain_count { get; set; }
        public decimal remain_amt { get; set; }
        /// <summary>
        /// approve_flag is a free string; GetJcPlanList in VipAppointmentBll treats '1' as
        /// approved.
        /// </summary>
        public string approve_flag { get; set; }
        public string oper_id { get; set; }
        public string approve_man { get; set; }
        /// <summary>
        /// valid_date and oper_date are nullable and read null when not set.
        /// </summary>
        public DateTime? valid_date { get; set; }
        public DateTime? oper_date { get; set; }
        public string flow_no { get; set; }
        public string pay_way { get; set; }
        public string pay_card { get; set; }
        public string package_sheet { get; set; }
        public string memo { get; set; }
    }

    /// <summary>
    /// 计次办卡计划（疗程）
    /// </summary>
    [Serializable]
    public class t_rm_vip_storedinfo
    {
        public string server_no { get; set; }
        public string server_name { get; set; }
        public string jici_type { get; set; }
        public string branch_no { get; set; }
        public decimal store_count { get; set; }
        public decimal store_amt { get; set; }
        /// <summary>
        /// valid_days and limit_use_times are ints that read 0 when unset, while the count and
        /// amount beside them are decimals.
        /// </summary>
        public int valid_days { get; set; }
        public int limit_use_times { get; set; }
        public string limit_sendbranch { get; set; }
        public string memo { get; set; }
    }

    /// <summary>
    /// 计次消费、退单、兑换流水
    /// </summary>
    [Serializable]
    public class t_rm_vip_stored_saleflow
    {
        public string flow_no { get; set; }
        public string sheet_no { get; set; }
        public string card_id { get; set; }
        public string server_no { get; set; }
        public string sell_way { get; set; }
        /// <summary>
        /// consume_count and consume_amt are non-nullable, so every flow row carries both, at least
        /// as 0.
        /// </summary>
        public decimal consume_count { get; set; }
        public decimal consume_amt { get; set; }
        public string branch_no { get; set; }
        public string oper_id { get; set; }
        public string jishi_no { get; set; }
        public string tel_no { get; set; }
        public string cust_no { get; set; }
        public string cust_name { get; set; }
        public string memo { get; set; }
    }

    /// <summary>
    /// 计次套卡升级请求：把已买的套卡单升级为另一个套卡，补差价
    /// </summary>
    [Serializable]
    public class JiCiPackageUpgradeRequest
    {
        public string sheetNo { get; set; }
        public string newPackageNo { get; set; }
        public string flowNo { get; set; }
        public string operId { get; set; }
        public string branchNo { get; set; }
        /// <summary>
        /// payAmt reads 0 when unset; dtPayFlow holds the pay rows as a DataTable whose columns
        /// this class does not define, and it stays null until set.
        /// </summary>
        public decimal payAmt { get; set; }
        public string payWay { get; set; }
        public DataTable dtPayFlow { get; set; }
    }

    /// <summary>
    /// 计次套卡协议单审核请求
    /// </summary>
    [Serializable]
    public class ApproveJiCiPackageSheetRequest
    {
        public string sheetNo { get; set; }
        public string operId { get; set; }
        public string flowNo { get; set; }
        public string payWay { get; set; }
        public string payCard { get; set; }
    }
}

namespace EVMETOR.ISHOP4.WEBSERVICE.Model
{
    /// <summary>
    /// 计次套卡协议单
    /// </summary>
    [Serializable]
    public class t_rm_vip_stored_package
    {
        public string sheet_no { get; set; }
        public string package_no { get; set; }
        public string card_id { get; set; }
        public string tel_no { get; set; }
        public string cust_no { get; set; }
        public string cust_name { get; set; }
        public string branch_no { get; set; }
        /// <summary>
        /// sheet_amt is a non-nullable decimal and reads 0 when unset.
        /// </summary>
        public decimal sheet_amt { get; set; }
        public string approve_flag { get; set; }
        public string oper_id { get; set; }
        public string memo { get; set; }
    }

    /// <summary>
    /// 计次办卡单审核请求（无操作日志）
    /// </summary>
    [Serializable]
    public class ApproveJiCiSheetRequest
    {
        public string sheetNo { get; set; }
        public string operId { get; set; }
        public string flowNo { get; set; }
        public string payWay { get; set; }
        public string payCard { get; set; }
    }

    /// <summary>
    /// 计次套卡退单：套卡协议单号、退款金额与退款方式
    /// </summary>
    [Serializable]
    public class JiCiPackageRetOrderDTO
    {
        public string sheet_no { get; set; }
        public string branch_no { get; set; }
        public string oper_id { get; set; }
        /// <summary>
        /// ret_amt is non-nullable, so an unset refund amount reads 0 instead of null.
        /// </summary>
        public decimal ret_amt { get; set; }
        public string pay_way { get; set; }
        public string memo { get; set; }
    }
}

namespace EVMETOR.ISHOP4.WEBSERVICE.Model.Vip.VipAccount
{
    /// <summary>
    /// 办卡单付款的账户余额（退款用）
    /// </summary>
    public class VipBalance
    {
        /// <summary>
        /// One balance per card, pay way and pay card; amount is non-nullable and reads 0 when
        /// unset.
        /// </summary>
        public string card_id { get; set; }
        public string pay_way { get; set; }
        public string pay_card { get; set; }
        public decimal amount { get; set; }
    }
}
