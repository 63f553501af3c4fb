namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发毛利汇总分析-分店 的报表行
    /// </summary>
    public class RptWholesaleProfitSummarybranchAnalyzeDTO : WsmAnalyzeRow
    {
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>分店名称</summary>
        public string branch_name { get; set; }
    }
}
