namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 批发毛利报表行的数量金额列（报表行类先列出维度列，再继承这些列）
    /// </summary>
    public abstract class WsmProfitRow
    {
        /// <summary>销售数量（退货为负）</summary>
        public decimal sale_qnty { get; set; }
        /// <summary>销售金额</summary>
        public decimal sale_amt { get; set; }
        /// <summary>成本金额</summary>
        public decimal cost_amt { get; set; }
        /// <summary>毛利</summary>
        public decimal profit_amt { get; set; }
    }

    /// <summary>
    /// 批发毛利汇总分析报表行的数量金额列（报表行类先列出维度列，再继承这些列）
    /// </summary>
    public abstract class WsmAnalyzeRow
    {
        /// <summary>批发金额</summary>
        public decimal so_amt { get; set; }
        /// <summary>退货金额</summary>
        public decimal ri_amt { get; set; }
        /// <summary>实际金额（批发减退货）</summary>
        public decimal real_amt { get; set; }
        /// <summary>成本金额</summary>
        public decimal cost_amt { get; set; }
        /// <summary>毛利</summary>
        public decimal profit_amt { get; set; }
    }

    /// <summary>
    /// 批发与退货报表行的数量金额列（报表行类先列出维度列，再继承这些列）
    /// </summary>
    public abstract class WsmFlowRow
    {
        /// <summary>批发数量</summary>
        public decimal so_qnty { get; set; }
        /// <summary>批发金额</summary>
        public decimal so_amt { get; set; }
        /// <summary>退货数量</summary>
        public decimal ri_qnty { get; set; }
        /// <summary>退货金额</summary>
        public decimal ri_amt { get; set; }
        /// <summary>实际数量（批发减退货）</summary>
        public decimal real_qnty { get; set; }
        /// <summary>实际金额</summary>
        public decimal real_amt { get; set; }
    }

    /// <summary>
    /// 销售提成报表行的数量金额列（报表行类先列出维度列，再继承这些列）
    /// </summary>
    public abstract class WsmCommissionRow
    {
        /// <summary>实际数量（批发减退货）</summary>
        public decimal real_qnty { get; set; }
        /// <summary>实际金额</summary>
        public decimal real_amt { get; set; }
        /// <summary>提成金额</summary>
        public decimal commission_amt { get; set; }
    }

    /// <summary>
    /// 订货单报表行的数量金额列（报表行类先列出维度列，再继承这些列）
    /// </summary>
    public abstract class WsmOrderRow
    {
        /// <summary>订货数量</summary>
        public decimal order_qnty { get; set; }
        /// <summary>订货金额</summary>
        public decimal order_amt { get; set; }
        /// <summary>已出货数量</summary>
        public decimal real_qnty { get; set; }
        /// <summary>未出货数量</summary>
        public decimal left_qnty { get; set; }
        /// <summary>未出货金额</summary>
        public decimal left_amt { get; set; }
    }

    /// <summary>
    /// 订货排行报表行的数量金额列（报表行类先列出维度列，再继承这些列）
    /// </summary>
    public abstract class WsmRankingRow
    {
        /// <summary>订货数量</summary>
        public decimal order_qnty { get; set; }
        /// <summary>订货金额</summary>
        public decimal order_amt { get; set; }
    }

    /// <summary>
    /// 批发单据查询报表行的数量金额列（报表行类先列出维度列，再继承这些列）
    /// </summary>
    public abstract class WsmSheetRow
    {
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>分店名称</summary>
        public string branch_name { get; set; }
        /// <summary>业务员编号</summary>
        public string sale_man { get; set; }
        /// <summary>出货状态（0 未出货）</summary>
        public string delivery_status { get; set; }
        /// <summary>单据金额（退货为负）</summary>
        public decimal sheet_amt { get; set; }
    }
}
