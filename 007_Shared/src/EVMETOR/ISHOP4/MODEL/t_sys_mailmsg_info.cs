/*
 * Declares two serializable records: a site message with its sender, subject, body, date and
 * target branch list, and an offline card-spend record keyed by branch, till and flow number.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 站内信（t_sys_mailmsg_info），收信门店在t_sys_mailmsg_branch
    /// </summary>
    [Serializable]
    public class t_sys_mailmsg_info
    {
        /// <summary>
        /// msg_id is a non-nullable int, so a new message object reads 0 until an id is assigned.
        /// </summary>
        public int msg_id { get; set; }
        public string oper_id { get; set; }
        public string msg_from { get; set; }
        public string msg_subject { get; set; }
        public string msg_detail { get; set; }
        public DateTime oper_date { get; set; }
        /// <summary>收信门店（逗号分隔）</summary>
        public string toBranch { get; set; }
    }

    /// <summary>
    /// 断网交易明细（收款机断网时的会员卡消费，联网后上传）
    /// </summary>
    [Serializable]
    public class CavDetail
    {
        public string branch_no { get; set; }
        public string pos_id { get; set; }
        public string flow_no { get; set; }
        public string card_id { get; set; }
        /// <summary>
        /// cav_amt and oper_date are non-nullable, so an unset record reads 0 and
        /// DateTime.MinValue.
        /// </summary>
        public decimal cav_amt { get; set; }
        public string oper_id { get; set; }
        public DateTime oper_date { get; set; }
    }
}
