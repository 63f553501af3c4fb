namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 账务代码（付款方式等，pay_flag：0前台付款方式、1非交易收入、2后台付款方式、4往来费用、5现金账户付款方式）
    /// </summary>
    public class t_bd_payment_info
    {
        public string pay_way { get; set; }
        public string pay_name { get; set; }
        public decimal rate { get; set; }
        public string pay_flag { get; set; }
        public string pay_memo { get; set; }
        /// <summary>是否积分（1是）</summary>
        public string jf_flag { get; set; }
        /// <summary>是否加扣（1是）</summary>
        public string jk_flag { get; set; }
        /// <summary>是否启用（0启用、1不启用）</summary>
        public string acc_flag { get; set; }
        /// <summary>是否开钱箱（1是）</summary>
        public string open_drawer_flag { get; set; }
    }
}
