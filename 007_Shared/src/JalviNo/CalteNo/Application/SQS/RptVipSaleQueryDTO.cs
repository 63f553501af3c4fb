namespace JalviNo.CalteNo.Application.SQS
{
    /// <summary>
    /// (旧账本)会员消费查询 的报表行
    /// </summary>
    public class RptVipSaleQueryDTO
    {
        /// <summary>会员卡号</summary>
        public string card_id { get; set; }
        /// <summary>会员名称</summary>
        public string vip_name { get; set; }
        /// <summary>消费单数</summary>
        public int bill_count { get; set; }
        /// <summary>消费金额（退货冲减）</summary>
        public decimal sale_amt { get; set; }
    }
}
