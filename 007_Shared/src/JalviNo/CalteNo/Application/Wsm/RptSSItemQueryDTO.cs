namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 货品统计表 的报表行
    /// </summary>
    public class RptSSItemQueryDTO : WsmOrderRow
    {
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
    }
}
