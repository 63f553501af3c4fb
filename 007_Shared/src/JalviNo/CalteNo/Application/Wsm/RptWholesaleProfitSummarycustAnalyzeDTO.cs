namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发毛利汇总分析-客户 的报表行
    /// </summary>
    public class RptWholesaleProfitSummarycustAnalyzeDTO : WsmAnalyzeRow
    {
        /// <summary>客户编号</summary>
        public string supcust_no { get; set; }
        /// <summary>客户名称</summary>
        public string sup_name { get; set; }
    }
}
