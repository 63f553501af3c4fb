/*
 * Groups sales by item category. Sale rows are joined to item info and then to the category table,
 * and items without a category row fall under the category code ''.
 */
namespace JalviNo.CalteNo.Application.Rpt
{
    /// <summary>
    /// 销售汇总-按类别分析
    /// </summary>
    public class RptSaleSummaryClsAnalyzeAppService : RptSaleSummaryAppService<RptSaleSummaryClsAnalyzeDTO>
    {
        protected override string GroupSelect
        {
            // MAX only makes the name legal next to the grouped code; within one code it just
            // picks a name.
            get { return "ISNULL(i.item_clsno, '') AS item_clsno, MAX(ISNULL(c.item_clsname, '')) AS item_clsname"; }
        }

        protected override string GroupBy
        {
            // GROUP BY repeats the ISNULL expression because the alias cannot be used there.
            get { return "ISNULL(i.item_clsno, '')"; }
        }

        protected override string GroupJoin
        {
            get { return " LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no LEFT JOIN t_bd_item_cls c ON c.item_clsno = i.item_clsno"; }
        }

        protected override string DefaultSortField
        {
            get { return "item_clsno"; }
        }
    }
}
