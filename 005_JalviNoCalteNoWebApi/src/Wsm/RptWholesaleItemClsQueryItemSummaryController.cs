/*
 * Adds no members: BaseReportController is bound to RptWholesaleItemClsQueryItemSummaryDTO and a
 * new RptWholesaleItemClsQueryItemSummaryAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleItemClsQueryItemSummaryController : BaseReportController<RptWholesaleItemClsQueryItemSummaryDTO>
    {
        public RptWholesaleItemClsQueryItemSummaryController() : base(new RptWholesaleItemClsQueryItemSummaryAppService())
        {
        }
    }
}
