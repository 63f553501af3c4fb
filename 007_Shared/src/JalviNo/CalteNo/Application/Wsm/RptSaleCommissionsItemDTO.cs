namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 销售提成表-商品汇总 的报表行
    /// </summary>
    public class RptSaleCommissionsItemDTO : WsmCommissionRow
    {
        /// <summary>业务员编号</summary>
        public string sale_man { get; set; }
        /// <summary>业务员名称</summary>
        public string sale_name { get; set; }
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
        /// <summary>汇总键（各维度编号以|相连）</summary>
        public string group_key { get; set; }
    }
}
