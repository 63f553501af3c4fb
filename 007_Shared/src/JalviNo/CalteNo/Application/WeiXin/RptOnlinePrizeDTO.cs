/*
 * Holds online scratch-card prize data: RptOnlinePrizeDTO is one prize record and is marked
 * Serializable, while OnlineRewardDTO pairs a lastTime with a list of such records.
 */
using System;
using System.Collections.Generic;

namespace JalviNo.CalteNo.Application.WeiXin
{
    /// <summary>
    /// 线上刮刮卡中奖记录
    /// </summary>
    [Serializable]
    public class RptOnlinePrizeDTO
    {
        public string flow_no { get; set; }
        public string card_id { get; set; }
        public string mobile { get; set; }
        public string shop_id { get; set; }
        public string prize_name { get; set; }
        public string item_no { get; set; }
        public decimal prize_qty { get; set; }
        public string status { get; set; }
        /// <summary>
        /// Both dates are nullable, so a record may carry neither time, while prize_qty is a plain
        /// decimal that defaults to 0.
        /// </summary>
        public DateTime? oper_date { get; set; }
        public DateTime? get_date { get; set; }
    }

    /// <summary>
    /// 自某时刻以来的线上刮刮卡中奖记录
    /// </summary>
    public class OnlineRewardDTO
    {
        public DateTime lastTime { get; set; }
        public List<RptOnlinePrizeDTO> prizes { get; set; }
    }
}
