/*
 * Plain holder for a member's stored-value summary; last_save_date is nullable and can stay empty,
 * while the amounts and the count read 0 until set.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL.Vip
{
    /// <summary>
    /// 会员储值概况（会员资料页的充值信息）
    /// </summary>
    public class VipRechargeModel
    {
        public string card_id { get; set; }
        /// <summary>储值余额（已解密）</summary>
        public decimal residual_amt { get; set; }
        /// <summary>累计充值金额</summary>
        public decimal save_amt { get; set; }
        /// <summary>充值次数</summary>
        public int save_count { get; set; }
        /// <summary>最近一次充值时间</summary>
        public DateTime? last_save_date { get; set; }
    }
}
