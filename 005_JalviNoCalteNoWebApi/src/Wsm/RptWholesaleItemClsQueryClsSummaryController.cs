/*
 * Adds no members: BaseReportController is bound to RptWholesaleItemClsQueryClsSummaryDTO and a
 * new RptWholesaleItemClsQueryClsSummaryAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleItemClsQueryClsSummaryController : BaseReportController<RptWholesaleItemClsQueryClsSummaryDTO>
    {
        public RptWholesaleItemClsQueryClsSummaryController() : base(new RptWholesaleItemClsQueryClsSummaryAppService())
        {
        }
    }
}
