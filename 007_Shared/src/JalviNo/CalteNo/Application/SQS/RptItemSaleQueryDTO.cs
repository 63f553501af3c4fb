namespace JalviNo.CalteNo.Application.SQS
{
    /// <summary>
    /// (旧账本)商品销售查询 的报表行
    /// </summary>
    public class RptItemSaleQueryDTO
    {
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
        /// <summary>类别编号</summary>
        public string item_clsno { get; set; }
        /// <summary>实销数量（退货冲减）</summary>
        public decimal sale_qnty { get; set; }
        /// <summary>实销金额（退货冲减）</summary>
        public decimal sale_amt { get; set; }
    }
}
