namespace JalviNo.CalteNo.Application.Stm
{
    /// <summary>
    /// 在途库存汇总 的报表行
    /// </summary>
    public class RptRoutingStockQueryGroupDTO
    {
        /// <summary>分组键（分店|商品）</summary>
        public string group_key { get; set; }
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>分店名称</summary>
        public string branch_name { get; set; }
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
        /// <summary>配送在途数量</summary>
        public decimal do_qnty { get; set; }
        /// <summary>采购在途数量</summary>
        public decimal po_qnty { get; set; }
        /// <summary>要货在途数量</summary>
        public decimal ss_qnty { get; set; }
        /// <summary>在途数量合计</summary>
        public decimal routing_qnty { get; set; }
    }
}
