namespace JalviNo.CalteNo.Application.SQS
{
    /// <summary>
    /// (旧账本)收银统计明细 的报表行
    /// </summary>
    public class RptPayFlowQueryDTO
    {
        /// <summary>付款流水号</summary>
        public int com_no { get; set; }
        /// <summary>小票单号</summary>
        public string flow_no { get; set; }
        /// <summary>时间（yyyy-MM-dd HH:mm:ss）</summary>
        public string oper_date { get; set; }
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>收银员</summary>
        public string oper_id { get; set; }
        /// <summary>付款方式</summary>
        public string pay_way { get; set; }
        /// <summary>付款方式名称</summary>
        public string pay_name { get; set; }
        /// <summary>销售方式（A销售、B退货）</summary>
        public string sell_way { get; set; }
        /// <summary>付款金额（退货为负）</summary>
        public decimal pay_amount { get; set; }
    }
}
