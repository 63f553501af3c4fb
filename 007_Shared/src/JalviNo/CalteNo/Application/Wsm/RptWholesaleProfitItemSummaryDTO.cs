namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发毛利-商品汇总 的报表行
    /// </summary>
    public class RptWholesaleProfitItemSummaryDTO : WsmProfitRow
    {
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
    }
}
