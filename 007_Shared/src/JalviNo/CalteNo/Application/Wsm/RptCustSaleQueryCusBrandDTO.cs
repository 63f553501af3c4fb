namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 客户销售查询-客户品牌汇总 的报表行
    /// </summary>
    public class RptCustSaleQueryCusBrandDTO : WsmFlowRow
    {
        /// <summary>客户编号</summary>
        public string supcust_no { get; set; }
        /// <summary>客户名称</summary>
        public string sup_name { get; set; }
        /// <summary>品牌编号</summary>
        public string item_brand { get; set; }
        /// <summary>品牌名称</summary>
        public string item_brandname { get; set; }
        /// <summary>汇总键（各维度编号以|相连）</summary>
        public string group_key { get; set; }
    }
}
