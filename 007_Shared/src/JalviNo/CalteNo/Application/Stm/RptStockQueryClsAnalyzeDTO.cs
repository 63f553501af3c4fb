namespace JalviNo.CalteNo.Application.Stm
{
    /// <summary>
    /// 类别库存统计 的报表行
    /// </summary>
    public class RptStockQueryClsAnalyzeDTO
    {
        /// <summary>类别编号</summary>
        public string item_clsno { get; set; }
        /// <summary>类别名称</summary>
        public string item_clsname { get; set; }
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
