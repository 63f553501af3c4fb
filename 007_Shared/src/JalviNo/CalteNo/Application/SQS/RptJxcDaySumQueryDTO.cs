namespace JalviNo.CalteNo.Application.SQS
{
    /// <summary>
    /// (旧账本)进销存日汇总 的报表行
    /// </summary>
    public class RptJxcDaySumQueryDTO
    {
        /// <summary>分组键（日期|分店|商品）</summary>
        public string group_key { get; set; }
        /// <summary>日期（yyyy-MM-dd）</summary>
        public string oper_date { get; set; }
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
        /// <summary>入库数量</summary>
        public decimal in_qnty { get; set; }
        /// <summary>入库金额</summary>
        public decimal in_amt { get; set; }
        /// <summary>出库数量</summary>
        public decimal out_qnty { get; set; }
        /// <summary>出库金额</summary>
        public decimal out_amt { get; set; }
        /// <summary>净入库数量</summary>
        public decimal net_qnty { get; set; }
    }
}
