namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发毛利-分店区域汇总 的报表行
    /// </summary>
    public class RptWholesaleProfitBranchAreaSummaryDTO : WsmProfitRow
    {
        /// <summary>分店区域编号</summary>
        public string branch_clsno { get; set; }
        /// <summary>分店区域名称</summary>
        public string branch_clsname { get; set; }
    }
}
