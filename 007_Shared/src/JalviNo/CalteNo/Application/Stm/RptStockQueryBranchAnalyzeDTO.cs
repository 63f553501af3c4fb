namespace JalviNo.CalteNo.Application.Stm
{
    /// <summary>
    /// 门店商品统计 的报表行
    /// </summary>
    public class RptStockQueryBranchAnalyzeDTO
    {
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>分店名称</summary>
        public string branch_name { get; set; }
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
