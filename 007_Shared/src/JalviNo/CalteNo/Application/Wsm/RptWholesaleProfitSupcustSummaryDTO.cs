namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发毛利-客户汇总 的报表行
    /// </summary>
    public class RptWholesaleProfitSupcustSummaryDTO : WsmProfitRow
    {
        /// <summary>客户编号</summary>
        public string supcust_no { get; set; }
        /// <summary>客户名称</summary>
        public string sup_name { get; set; }
    }
}
