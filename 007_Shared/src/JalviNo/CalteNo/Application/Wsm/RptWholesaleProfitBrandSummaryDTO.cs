namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发毛利-品牌汇总 的报表行
    /// </summary>
    public class RptWholesaleProfitBrandSummaryDTO : WsmProfitRow
    {
        /// <summary>品牌编号</summary>
        public string item_brand { get; set; }
        /// <summary>品牌名称</summary>
        public string item_brandname { get; set; }
    }
}
