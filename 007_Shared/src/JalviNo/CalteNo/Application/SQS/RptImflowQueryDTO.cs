namespace JalviNo.CalteNo.Application.SQS
{
    /// <summary>
    /// (旧账本)库存流水 的报表行
    /// </summary>
    public class RptImflowQueryDTO
    {
        /// <summary>流水号</summary>
        public int flow_id { get; set; }
        /// <summary>单号</summary>
        public string sheet_no { get; set; }
        /// <summary>单据类型</summary>
        public string trans_no { get; set; }
        /// <summary>时间（yyyy-MM-dd HH:mm:ss）</summary>
        public string oper_date { get; set; }
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
        /// <summary>出入库（+入库、-出库）</summary>
        public string db_no { get; set; }
        /// <summary>入库数量</summary>
        public decimal in_qnty { get; set; }
        /// <summary>出库数量</summary>
        public decimal out_qnty { get; set; }
        /// <summary>金额（出库为负）</summary>
        public decimal flow_amt { get; set; }
    }
}
