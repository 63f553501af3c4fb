/*
 * One points-to-stored-value rule per card type; both amounts and the operation date are nullable,
 * so an unset value is not the same as zero.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 积分转储值金额规则：积分档vip_acc对应储值金额vip_amt
    /// </summary>
    public class t_vip_acctoamt_set
    {
        public string card_type { get; set; }
        public decimal? vip_acc { get; set; }
        public decimal? vip_amt { get; set; }
        public string oper_id { get; set; }
        public DateTime? oper_date { get; set; }
    }
}
