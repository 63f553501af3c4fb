using System;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 会员资料
    /// </summary>
    public class t_rm_vip_info
    {
        public string card_id { get; set; }
        public string card_no { get; set; }
        public string card_type { get; set; }
        public string card_status { get; set; }
        public string branch_no { get; set; }
        public string vip_name { get; set; }
        public string vip_tel { get; set; }
        public string social_id { get; set; }
        public string pass { get; set; }
        public string memo { get; set; }
        public string residual_amt { get; set; }
        public decimal save_amt { get; set; }
        public decimal now_acc_num { get; set; }
        public decimal acc_num { get; set; }
        public decimal dec_num { get; set; }
        public decimal use_num { get; set; }
        public DateTime? vip_start_date { get; set; }
        public DateTime? vip_end_date { get; set; }
        public DateTime? sav_start_date { get; set; }
        public DateTime? sav_end_date { get; set; }
        public string oper_id { get; set; }
        public DateTime oper_date { get; set; }
    }
}
