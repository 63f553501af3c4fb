namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 销售提成表 的报表行
    /// </summary>
    public class RptSaleCommissionsSummaryDTO : WsmCommissionRow
    {
        /// <summary>业务员编号</summary>
        public string sale_man { get; set; }
        /// <summary>业务员名称</summary>
        public string sale_name { get; set; }
    }
}
