namespace JalviNo.CalteNo.Application.Stm
{
    /// <summary>
    /// 在途库存-门店要货 的报表行
    /// </summary>
    public class RptRoutingStockQuerySSDTO
    {
        /// <summary>单号</summary>
        public string sheet_no { get; set; }
        /// <summary>单据日期（yyyy-MM-dd）</summary>
        public string oper_date { get; set; }
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>分店名称</summary>
        public string branch_name { get; set; }
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
        /// <summary>订货数量</summary>
        public decimal order_qnty { get; set; }
        /// <summary>已到数量</summary>
        public decimal real_qnty { get; set; }
        /// <summary>在途数量</summary>
        public decimal routing_qnty { get; set; }
        /// <summary>在途金额</summary>
        public decimal routing_amt { get; set; }
    }
}
