namespace JalviNo.CalteNo.Application.Stm
{
    /// <summary>
    /// 品牌库存统计 的报表行
    /// </summary>
    public class RptStockQueryBrandAnalyzeDTO
    {
        /// <summary>品牌编号</summary>
        public string item_brand { get; set; }
        /// <summary>品牌名称</summary>
        public string item_brandname { get; set; }
        /// <summary>商品数</summary>
        public int item_count { get; set; }
        /// <summary>库存数量</summary>
        public decimal stock_qty { get; set; }
        /// <summary>库存金额（成本）</summary>
        public decimal stock_amt { get; set; }
        /// <summary>零售金额</summary>
        public decimal sale_amt { get; set; }
    }
}
