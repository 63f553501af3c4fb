/*
 * Supplies the grouping pieces for the sales summary by member card type. Sales rows are
 * inner-joined to t_rm_vip_info by card_id, so sales without a matching member drop out. A null
 * card_type is grouped as an empty string, and the type name uses MAX because only the type code
 * is grouped.
 */
namespace JalviNo.CalteNo.Application.Rpt
{
    /// <summary>
    /// 销售汇总-按会员类型分析
    /// </summary>
    public class RptSaleSummaryVipTypeAnalyzeAppService : RptSaleSummaryAppService<RptSaleSummaryVipTypeAnalyzeDTO>
    {
        protected override string GroupSelect
        {
            get { return "ISNULL(v.card_type, '') AS vip_type, MAX(ISNULL(vt.type_name, '')) AS vip_type_name"; }
        }

        protected override string GroupBy
        {
            get { return "ISNULL(v.card_type, '')"; }
        }

        protected override string GroupJoin
        {
            get { return " INNER JOIN t_rm_vip_info v ON v.card_id = s.card_id LEFT JOIN t_rm_vip_type vt ON vt.type_id = v.card_type"; }
        }

        protected override string DefaultSortField
        {
            get { return "vip_type"; }
        }
    }
}
