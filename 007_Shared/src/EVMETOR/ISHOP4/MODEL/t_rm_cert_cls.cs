/*
 * Describes one voucher class with a number, a name, a parent class number, two flag strings and a
 * nullable rate, and has no behavior.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 礼券类别
    /// </summary>
    public class t_rm_cert_cls
    {
        public string cert_clsno { get; set; }
        public string cert_clsname { get; set; }
        public string cert_parent { get; set; }
        public string cert_flag { get; set; }
        public string display_flag { get; set; }
        public decimal? comp_rate { get; set; }
    }
}
