using System;

namespace Model
{
    /// <summary>
    /// mess_t_vip_message:实体类(会员消息发送队列，一行是一条待发或已发的会员通知)
    /// </summary>
    [Serializable]
    public class mess_t_vip_message
    {
        /// <summary>
        /// 消息类别
        /// </summary>
        public string mess_type { get; set; }

        /// <summary>
        /// 短信状态：0 待发，1 已发短信，2 转微信
        /// </summary>
        public string send_flag { get; set; }

        /// <summary>
        /// 业务发生时间
        /// </summary>
        public DateTime oper_date { get; set; }

        /// <summary>
        /// 门店编码
        /// </summary>
        public string branch_no { get; set; }

        /// <summary>
        /// 会员卡ID
        /// </summary>
        public string card_id { get; set; }

        /// <summary>
        /// 卡类型
        /// </summary>
        public string card_type { get; set; }

        /// <summary>
        /// 升级后卡类型
        /// </summary>
        public string to_card_type { get; set; }

        /// <summary>
        /// 主卡
        /// </summary>
        public string father_card { get; set; }

        /// <summary>
        /// 赠送积分
        /// </summary>
        public decimal? giv_acc_num { get; set; }

        /// <summary>
        /// 业务类型（决定是哪一种通知）
        /// </summary>
        public string oper_type { get; set; }

        /// <summary>
        /// 变动金额
        /// </summary>
        public decimal? change_amt { get; set; }

        /// <summary>
        /// 储值金额
        /// </summary>
        public decimal? savelist_amt { get; set; }

        /// <summary>
        /// 单号
        /// </summary>
        public string flow_no { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        public string item_no { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public decimal? acc_num { get; set; }

        /// <summary>
        /// 单据金额（负数为退货）
        /// </summary>
        public decimal? flow_amt { get; set; }

        /// <summary>
        /// 发送年份
        /// </summary>
        public string send_year { get; set; }

        /// <summary>
        /// 发送日期
        /// </summary>
        public string send_date { get; set; }

        /// <summary>
        /// 卡号尾号
        /// </summary>
        public string card_little { get; set; }

        /// <summary>
        /// 微信状态：0 待发微信，1 已发微信，2 无需发微信
        /// </summary>
        public string send_flag_wx { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string mess { get; set; }
    }
}
