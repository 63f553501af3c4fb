namespace JalviNo.CalteNo.Application.Rtm
{
    /// <summary>
    /// 港澳网上消费数据视图 的报表行（一笔付款一行）
    /// </summary>
    public class RptPayFlowHKDTO
    {
        /// <summary>付款流水号</summary>
        public int com_no { get; set; }
        /// <summary>小票单号</summary>
        public string flow_no { get; set; }
        /// <summary>付款时间（yyyy-MM-dd HH:mm:ss）</summary>
        public string oper_date { get; set; }
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>分店名称</summary>
        public string branch_name { get; set; }
        /// <summary>付款方式</summary>
        public string pay_way { get; set; }
        /// <summary>会员卡号</summary>
        public string card_id { get; set; }
        /// <summary>销售方式（A销售、B退货）</summary>
        public string sell_way { get; set; }
        /// <summary>付款金额（退货为负）</summary>
        public decimal pay_amount { get; set; }
    }
}
