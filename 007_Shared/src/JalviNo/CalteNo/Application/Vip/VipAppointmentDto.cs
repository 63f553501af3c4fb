/*
 * Defines a serializable service appointment record and its status enum; All (0) is marked for
 * queries, and the other values are appointment states.
 */
using System;

namespace JalviNo.CalteNo.Application.Vip
{
    /// <summary>
    /// 会员服务预约
    /// </summary>
    [Serializable]
    public class VipAppointmentDto
    {
        public string v_guid { get; set; }
        public string card_id { get; set; }
        public string vip_name { get; set; }
        public string mobile { get; set; }
        public string branch_no { get; set; }
        public string technician_no { get; set; }
        public string project_id { get; set; }
        /// <summary>
        /// The day is a DateTime, while begin_time and end_time are kept separately as strings.
        /// </summary>
        public DateTime appointment_date { get; set; }
        public string begin_time { get; set; }
        public string end_time { get; set; }
        public ApponintmentStatusEnum status { get; set; }
        public string oper_id { get; set; }
        public string memo { get; set; }
    }

    /// <summary>
    /// 预约状态
    /// </summary>
    public enum ApponintmentStatusEnum
    {
        /// <summary>全部（查询用）</summary>
        All = 0,
        /// <summary>待确认</summary>
        Unconfirmed = 1,
        /// <summary>已确认</summary>
        Confirmed = 2,
        /// <summary>已取消</summary>
        Canceled = 3
    }
}
