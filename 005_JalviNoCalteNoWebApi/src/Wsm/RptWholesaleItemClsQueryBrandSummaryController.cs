/*
 * Adds no members: BaseReportController is bound to RptWholesaleItemClsQueryBrandSummaryDTO and a
 * fresh RptWholesaleItemClsQueryBrandSummaryAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleItemClsQueryBrandSummaryController : BaseReportController<RptWholesaleItemClsQueryBrandSummaryDTO>
    {
        public RptWholesaleItemClsQueryBrandSummaryController() : base(new RptWholesaleItemClsQueryBrandSummaryAppService())
        {
        }
    }
}
