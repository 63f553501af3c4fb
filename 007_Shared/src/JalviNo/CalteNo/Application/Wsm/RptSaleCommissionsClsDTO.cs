namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 销售提成表-类别汇总 的报表行
    /// </summary>
    public class RptSaleCommissionsClsDTO : WsmCommissionRow
    {
        /// <summary>业务员编号</summary>
        public string sale_man { get; set; }
        /// <summary>业务员名称</summary>
        public string sale_name { get; set; }
        /// <summary>类别编号（大类报表为大类编号）</summary>
        public string item_clsno { get; set; }
        /// <summary>类别名称</summary>
        public string item_clsname { get; set; }
        /// <summary>汇总键（各维度编号以|相连）</summary>
        public string group_key { get; set; }
    }
}
