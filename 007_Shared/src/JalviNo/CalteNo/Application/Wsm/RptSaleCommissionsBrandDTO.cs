namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 销售提成表-品牌汇总 的报表行
    /// </summary>
    public class RptSaleCommissionsBrandDTO : WsmCommissionRow
    {
        /// <summary>业务员编号</summary>
        public string sale_man { get; set; }
        /// <summary>业务员名称</summary>
        public string sale_name { get; set; }
        /// <summary>品牌编号</summary>
        public string item_brand { get; set; }
        /// <summary>品牌名称</summary>
        public string item_brandname { get; set; }
        /// <summary>汇总键（各维度编号以|相连）</summary>
        public string group_key { get; set; }
    }
}
