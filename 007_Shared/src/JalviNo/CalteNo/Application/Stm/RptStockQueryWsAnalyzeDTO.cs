namespace JalviNo.CalteNo.Application.Stm
{
    /// <summary>
    /// 商品库存统计 的报表行
    /// </summary>
    public class RptStockQueryWsAnalyzeDTO
    {
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
        /// <summary>类别编号</summary>
        public string item_clsno { get; set; }
        /// <summary>库存数量</summary>
        public decimal stock_qty { get; set; }
        /// <summary>库存金额（成本）</summary>
        public decimal stock_amt { get; set; }
        /// <summary>零售金额</summary>
        public decimal sale_amt { get; set; }
    }
}
