namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 付款方式（t_bd_payment_info）
    /// </summary>
    public class t_bd_payment_info
    {
        public string pay_way { get; set; }
        public string pay_flag { get; set; }
        public string pay_name { get; set; }
        public decimal rate { get; set; }
        public decimal default_amt { get; set; }
        public string jf_flag { get; set; }
        public string acc_flag { get; set; }
        public string pay_memo { get; set; }
    }
}
