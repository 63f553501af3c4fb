/*
 * Groups sales by month. Style 120 cut to varchar(7) yields "yyyy-mm", so every day of a month
 * shares one key.
 */
namespace JalviNo.CalteNo.Application.Rpt
{
    /// <summary>
    /// 销售汇总-按月份分析
    /// </summary>
    public class RptSaleSummaryMonthAnalyzeAppService : RptSaleSummaryAppService<RptSaleSummaryMonthAnalyzeDTO>
    {
        protected override string GroupSelect
        {
            get { return "CONVERT(varchar(7), s.oper_date, 120) AS month_desc"; }
        }

        protected override string GroupBy
        {
            // It must stay identical to the SELECT expression for the grouping to be valid.
            get { return "CONVERT(varchar(7), s.oper_date, 120)"; }
        }

        protected override string DefaultSortField
        {
            get { return "month_desc"; }
        }
    }
}
