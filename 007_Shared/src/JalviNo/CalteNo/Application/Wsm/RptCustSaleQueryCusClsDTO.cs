namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 客户销售查询-客户类别汇总、客户大类汇总 的报表行
    /// </summary>
    public class RptCustSaleQueryCusClsDTO : WsmFlowRow
    {
        /// <summary>客户编号</summary>
        public string supcust_no { get; set; }
        /// <summary>客户名称</summary>
        public string sup_name { get; set; }
        /// <summary>类别编号（大类报表为大类编号）</summary>
        public string item_clsno { get; set; }
        /// <summary>类别名称</summary>
        public string item_clsname { get; set; }
        /// <summary>汇总键（各维度编号以|相连）</summary>
        public string group_key { get; set; }
    }
}
