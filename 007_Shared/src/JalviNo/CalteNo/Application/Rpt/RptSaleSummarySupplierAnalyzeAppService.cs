/*
 * Groups sales by each item's main supplier. It reads i.main_supcust from item info, not from the
 * sale row, and joins the supplier table for the name. Items without item info fall under ''.
 */
namespace JalviNo.CalteNo.Application.Rpt
{
    /// <summary>
    /// 销售汇总-按供应商分析
    /// </summary>
    public class RptSaleSummarySupplierAnalyzeAppService : RptSaleSummaryAppService<RptSaleSummarySupplierAnalyzeDTO>
    {
        protected override string GroupSelect
        {
            // Aliases the supplier code as supcust_no, and MAX only makes the name legal beside
            // the grouped code.
            get { return "ISNULL(i.main_supcust, '') AS supcust_no, MAX(ISNULL(sp.sup_name, '')) AS sup_name"; }
        }

        protected override string GroupBy
        {
            // GROUP BY repeats the ISNULL expression because the alias cannot be used there.
            get { return "ISNULL(i.main_supcust, '')"; }
        }

        protected override string GroupJoin
        {
            get { return " LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no LEFT JOIN t_bd_supcust_info sp ON sp.supcust_no = i.main_supcust"; }
        }

        protected override string DefaultSortField
        {
            get { return "supcust_no"; }
        }
    }
}
