/*
 * Serializable records that POS clients sync upward: charge-account payment flows, customers
 * created at the POS, and gift certificates. The charge-account service code joins
 * t_rm_gzcustomer.cust_no to temp_cust_no and card_id to member cards to find an SMS number.
 * ReceiveAccountFlow carries one customer payment and its amount.
 */
using System;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 购物卡（GZ）交易流水
    /// </summary>
    [Serializable]
    public class t_rm_gzcustomer
    {
        public string pay_no { get; set; }
        public string branch_no { get; set; }
        public string flow_no { get; set; }
        /// <summary>
        /// Matched against t_rm_gzcustomer_temp.temp_cust_no when a notification number is looked
        /// up.
        /// </summary>
        public string cust_no { get; set; }
        public string cust_name { get; set; }
        /// <summary>
        /// When set, the member's mobile number is preferred for the payment SMS.
        /// </summary>
        public string card_id { get; set; }
        public string card_no { get; set; }
        public decimal pay_amt { get; set; }
        public string oper_id { get; set; }
        public string memo { get; set; }
    }

    /// <summary>
    /// 购物卡客户备用表（POS上新建的客户）
    /// </summary>
    [Serializable]
    public class t_rm_gzcustomer_temp
    {
        /// <summary>
        /// Must be unique; InsertGZCustomerForPos refuses a number that already exists.
        /// </summary>
        public string temp_cust_no { get; set; }
        public string cust_name { get; set; }
        public string branch_no { get; set; }
        public string cust_man { get; set; }
        public string cust_tel { get; set; }
        public string cust_addr { get; set; }
        public string cust_other1 { get; set; }
        public string cust_other2 { get; set; }
    }

    /// <summary>
    /// 礼券（领用券）
    /// </summary>
    [Serializable]
    public class t_rm_gift_certificate
    {
        public string cert_no { get; set; }
        public string cert_code { get; set; }
        public string card_id { get; set; }
        public string gift_type { get; set; }
        public decimal cert_amt { get; set; }
        /// <summary>
        /// SaveGiftInfo writes "0" when this is null, and the service code treats "1" as used.
        /// </summary>
        public string cert_status { get; set; }
        public DateTime? begin_date { get; set; }
        public DateTime? end_date { get; set; }
    }
}

namespace EVMETOR.ISHOP4.WEBSERVICE.Model.Account.ChargeAccount
{
    /// <summary>
    /// 挂账客户的收款流水
    /// </summary>
    [Serializable]
    public class ReceiveAccountFlow
    {
        public string cust_no { get; set; }
        public string branch_no { get; set; }
        /// <summary>
        /// Sent as the amount in the payment SMS, formatted with two decimals.
        /// </summary>
        public decimal receive_amt { get; set; }
        public string memo { get; set; }
    }
}
