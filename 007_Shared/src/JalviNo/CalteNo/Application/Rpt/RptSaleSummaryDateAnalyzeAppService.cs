/*
 * Groups sales by calendar day. Style 120 cut to varchar(10) yields "yyyy-mm-dd", the format the
 * date report row expects.
 */
namespace JalviNo.CalteNo.Application.Rpt
{
    /// <summary>
    /// 销售汇总-按日期分析
    /// </summary>
    public class RptSaleSummaryDateAnalyzeAppService : RptSaleSummaryAppService<RptSaleSummaryDateAnalyzeDTO>
    {
        protected override string GroupSelect
        {
            get { return "CONVERT(varchar(10), s.oper_date, 120) AS sale_date"; }
        }

        protected override string GroupBy
        {
            // It must stay identical to the SELECT expression for the grouping to be valid.
            get { return "CONVERT(varchar(10), s.oper_date, 120)"; }
        }

        protected override string DefaultSortField
        {
            get { return "sale_date"; }
        }
    }
}
