namespace JalviNo.CalteNo.Application.Fim
{
    /// <summary>
    /// 供应商资金-到期账 的报表行
    /// </summary>
    public class RptSupplierFundsQueryMaturityAccountDTO
    {
        /// <summary>供应商编号</summary>
        public string supcust_no { get; set; }
        /// <summary>供应商名称（看不到供应商时为****）</summary>
        public string sup_name { get; set; }
        /// <summary>已到期应付</summary>
        public decimal due_amt { get; set; }
        /// <summary>未到期应付</summary>
        public decimal not_due_amt { get; set; }
        /// <summary>应付余额</summary>
        public decimal payable_amt { get; set; }
    }
}
