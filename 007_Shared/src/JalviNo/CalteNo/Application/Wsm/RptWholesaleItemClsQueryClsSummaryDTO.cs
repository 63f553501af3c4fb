namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发商品类别查询-类别汇总 的报表行
    /// </summary>
    public class RptWholesaleItemClsQueryClsSummaryDTO : WsmFlowRow
    {
        /// <summary>类别编号（大类报表为大类编号）</summary>
        public string item_clsno { get; set; }
        /// <summary>类别名称</summary>
        public string item_clsname { get; set; }
    }
}
