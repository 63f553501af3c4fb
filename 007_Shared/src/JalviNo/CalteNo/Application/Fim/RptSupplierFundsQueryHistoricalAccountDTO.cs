namespace JalviNo.CalteNo.Application.Fim
{
    /// <summary>
    /// 供应商资金-查询历史账 的报表行
    /// </summary>
    public class RptSupplierFundsQueryHistoricalAccountDTO
    {
        /// <summary>供应商编号</summary>
        public string supcust_no { get; set; }
        /// <summary>供应商名称（看不到供应商时为****）</summary>
        public string sup_name { get; set; }
        /// <summary>期初应付</summary>
        public decimal begin_amt { get; set; }
        /// <summary>本期进货</summary>
        public decimal jh_amt { get; set; }
        /// <summary>本期退货</summary>
        public decimal th_amt { get; set; }
        /// <summary>本期付款（含预付冲抵）</summary>
        public decimal paid_amt { get; set; }
        /// <summary>期末应付</summary>
        public decimal end_amt { get; set; }
    }
}
