namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发商品类别查询-商品汇总 的报表行
    /// </summary>
    public class RptWholesaleItemClsQueryItemSummaryDTO : WsmFlowRow
    {
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
    }
}
