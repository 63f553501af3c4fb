/*
 * One class serves both kinds of setup row; the dates and the credit amount are nullable, so
 * fields a row leaves empty stay null instead of becoming DateTime.MinValue or 0.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL.Vip
{
    /// <summary>
    /// 门店默认发卡方式（branch_no的一行）；新会员默认值（card_id为“default”的一行）
    /// </summary>
    [Serializable]
    public class t_rm_vip_setup
    {
        public string branch_no { get; set; }
        public string send_way { get; set; }
        public string oper_id { get; set; }
        public string card_id { get; set; }
        public string card_type { get; set; }
        public string sale_id { get; set; }
        public string vip_sex { get; set; }
        public string pass { get; set; }
        public DateTime? vip_start_date { get; set; }
        public DateTime? vip_end_date { get; set; }
        public DateTime? sav_start_date { get; set; }
        public DateTime? sav_end_date { get; set; }
        public decimal? vip_creditamt { get; set; }
    }
}
