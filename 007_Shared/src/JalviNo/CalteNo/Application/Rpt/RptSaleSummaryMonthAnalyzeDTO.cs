namespace JalviNo.CalteNo.Application.Rpt
{
    /// <summary>
    /// 销售汇总-按月份分析 的报表行
    /// </summary>
    public class RptSaleSummaryMonthAnalyzeDTO
    {
        /// <summary>月份（yyyy-MM）</summary>
        public string month_desc { get; set; }
        /// <summary>销售数量</summary>
        public decimal sale_qnty { get; set; }
        /// <summary>销售金额</summary>
        public decimal sale_amt { get; set; }
        /// <summary>退货数量</summary>
        public decimal ret_qnty { get; set; }
        /// <summary>退货金额</summary>
        public decimal ret_amt { get; set; }
        /// <summary>实销数量（销售-退货）</summary>
        public decimal real_qnty { get; set; }
        /// <summary>实销金额（销售-退货）</summary>
        public decimal real_amt { get; set; }
        /// <summary>销售单数（退货单不计）</summary>
        public int bill_count { get; set; }
    }
}
