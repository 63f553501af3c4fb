namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 客户销售查询-客户区域汇总 的报表行
    /// </summary>
    public class RptCustSaleQueryAreaSummaryDTO : WsmFlowRow
    {
        /// <summary>客户区域编号</summary>
        public string supcust_clsno { get; set; }
        /// <summary>客户区域名称</summary>
        public string supcust_clsname { get; set; }
    }
}
