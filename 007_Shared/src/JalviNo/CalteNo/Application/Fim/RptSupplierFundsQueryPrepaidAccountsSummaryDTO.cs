namespace JalviNo.CalteNo.Application.Fim
{
    /// <summary>
    /// 供应商资金-预付款汇总 的报表行
    /// </summary>
    public class RptSupplierFundsQueryPrepaidAccountsSummaryDTO
    {
        /// <summary>供应商编号</summary>
        public string supcust_no { get; set; }
        /// <summary>供应商名称（看不到供应商时为****）</summary>
        public string sup_name { get; set; }
        /// <summary>期初预付余额</summary>
        public decimal begin_amt { get; set; }
        /// <summary>本期预付</summary>
        public decimal add_amt { get; set; }
        /// <summary>本期冲抵</summary>
        public decimal use_amt { get; set; }
        /// <summary>期末预付余额</summary>
        public decimal end_amt { get; set; }
    }
}
