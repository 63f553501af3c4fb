namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发毛利-分店汇总 的报表行
    /// </summary>
    public class RptWholesaleProfitBranchSummaryDTO : WsmProfitRow
    {
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>分店名称</summary>
        public string branch_name { get; set; }
    }
}
