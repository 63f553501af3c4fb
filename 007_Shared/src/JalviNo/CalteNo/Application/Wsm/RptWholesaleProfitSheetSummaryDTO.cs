namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发毛利-单据汇总 的报表行
    /// </summary>
    public class RptWholesaleProfitSheetSummaryDTO : WsmProfitRow
    {
        /// <summary>单号</summary>
        public string sheet_no { get; set; }
        /// <summary>单据类型（SO 批发销售、RI 批发退货）</summary>
        public string trans_no { get; set; }
        /// <summary>单据日期（yyyy-MM-dd）</summary>
        public string oper_date { get; set; }
        /// <summary>客户编号</summary>
        public string supcust_no { get; set; }
        /// <summary>客户名称</summary>
        public string sup_name { get; set; }
    }
}
