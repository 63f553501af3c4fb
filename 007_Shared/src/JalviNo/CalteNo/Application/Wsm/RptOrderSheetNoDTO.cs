namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 订货单选单号弹出列表的一行
    /// </summary>
    public class RptOrderSheetNoDTO
    {
        /// <summary>单号</summary>
        public string sheet_no { get; set; }
        /// <summary>单据日期（yyyy-MM-dd）</summary>
        public string oper_date { get; set; }
        /// <summary>有效期（yyyy-MM-dd）</summary>
        public string valid_date { get; set; }
        /// <summary>客户编号</summary>
        public string supcust_no { get; set; }
        /// <summary>客户名称</summary>
        public string sup_name { get; set; }
    }
}
