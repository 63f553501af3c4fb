/*
 * Groups sales by the salesperson on each sale row. The LEFT JOIN to t_rm_saleman fills in the
 * name, and rows with no salesperson are grouped under ''.
 */
namespace JalviNo.CalteNo.Application.Rpt
{
    /// <summary>
    /// 销售汇总-按营业员分析
    /// </summary>
    public class RptSaleSummarySellerAnalyzeAppService : RptSaleSummaryAppService<RptSaleSummarySellerAnalyzeDTO>
    {
        protected override string GroupSelect
        {
            // MAX only makes the name legal beside the grouped code. An unknown code gets an empty
            // name.
            get { return "ISNULL(s.sale_man, '') AS sale_man, MAX(ISNULL(m.sale_name, '')) AS sale_man_name"; }
        }

        protected override string GroupBy
        {
            // GROUP BY repeats the ISNULL expression because the alias cannot be used there.
            get { return "ISNULL(s.sale_man, '')"; }
        }

        protected override string GroupJoin
        {
            get { return " LEFT JOIN t_rm_saleman m ON m.sale_id = s.sale_man"; }
        }

        protected override string DefaultSortField
        {
            get { return "sale_man"; }
        }
    }
}
