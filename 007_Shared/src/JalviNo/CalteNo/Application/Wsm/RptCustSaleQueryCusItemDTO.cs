namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 客户销售查询-客户商品汇总 的报表行
    /// </summary>
    public class RptCustSaleQueryCusItemDTO : WsmFlowRow
    {
        /// <summary>客户编号</summary>
        public string supcust_no { get; set; }
        /// <summary>客户名称</summary>
        public string sup_name { get; set; }
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
        /// <summary>汇总键（各维度编号以|相连）</summary>
        public string group_key { get; set; }
    }
}
