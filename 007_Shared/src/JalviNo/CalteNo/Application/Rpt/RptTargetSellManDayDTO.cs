namespace JalviNo.CalteNo.Application.Rpt
{
    /// <summary>
    /// 营业员日目标 的报表行
    /// </summary>
    public class RptTargetSellManDayDTO
    {
        /// <summary>日期（yyyy-MM-dd）</summary>
        public string target_date { get; set; }
        /// <summary>分店编号</summary>
        public string branch_no { get; set; }
        /// <summary>分店名称</summary>
        public string branch_name { get; set; }
        /// <summary>营业员编号</summary>
        public string person_id { get; set; }
        /// <summary>营业员名称</summary>
        public string person_name { get; set; }
        /// <summary>目标金额</summary>
        public decimal target_amt { get; set; }
        /// <summary>实销金额</summary>
        public decimal real_amt { get; set; }
        /// <summary>完成率（实销金额/目标金额）</summary>
        public decimal complete_rate { get; set; }
    }
}
