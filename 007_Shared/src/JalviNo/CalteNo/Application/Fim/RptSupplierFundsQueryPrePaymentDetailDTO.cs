namespace JalviNo.CalteNo.Application.Fim
{
    /// <summary>
    /// 供应商资金-预付款明细 的报表行
    /// </summary>
    public class RptSupplierFundsQueryPrePaymentDetailDTO
    {
        /// <summary>单号</summary>
        public string sheet_no { get; set; }
        /// <summary>日期（yyyy-MM-dd）</summary>
        public string oper_date { get; set; }
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>供应商编号</summary>
        public string supcust_no { get; set; }
        /// <summary>供应商名称（看不到供应商时为****）</summary>
        public string sup_name { get; set; }
        /// <summary>类型（YF预付款、YK冲抵）</summary>
        public string trans_type { get; set; }
        /// <summary>预付金额</summary>
        public decimal add_amt { get; set; }
        /// <summary>冲抵金额</summary>
        public decimal use_amt { get; set; }
    }
}
