namespace JalviNo.CalteNo.Application.Stm
{
    /// <summary>
    /// 商品库存汇总 的报表行（没选的分组列为空）
    /// </summary>
    public class RptStockQueryWSSumDTO
    {
        /// <summary>分组键（所选分组列以|连接）</summary>
        public string group_key { get; set; }
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>分店名称</summary>
        public string branch_name { get; set; }
        /// <summary>类别编号</summary>
        public string item_clsno { get; set; }
        /// <summary>类别名称</summary>
        public string item_clsname { get; set; }
        /// <summary>品牌编号</summary>
        public string item_brand { get; set; }
        /// <summary>品牌名称</summary>
        public string item_brandname { get; set; }
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
        /// <summary>库存数量</summary>
        public decimal stock_qty { get; set; }
        /// <summary>库存金额（成本）</summary>
        public decimal stock_amt { get; set; }
        /// <summary>零售金额</summary>
        public decimal sale_amt { get; set; }
    }
}
