namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 客户销售查询-客户操作员汇总 的报表行
    /// </summary>
    public class RptCustSaleQueryCusOperDTO : WsmFlowRow
    {
        /// <summary>客户编号</summary>
        public string supcust_no { get; set; }
        /// <summary>客户名称</summary>
        public string sup_name { get; set; }
        /// <summary>操作员编号</summary>
        public string oper_id { get; set; }
        /// <summary>操作员名称</summary>
        public string oper_name { get; set; }
        /// <summary>汇总键（各维度编号以|相连）</summary>
        public string group_key { get; set; }
    }
}
