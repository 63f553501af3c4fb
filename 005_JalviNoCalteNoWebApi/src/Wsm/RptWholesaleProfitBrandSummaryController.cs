/*
 * Adds no members: BaseReportController is bound to RptWholesaleProfitBrandSummaryDTO and a fresh
 * RptWholesaleProfitBrandSummaryAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleProfitBrandSummaryController : BaseReportController<RptWholesaleProfitBrandSummaryDTO>
    {
        public RptWholesaleProfitBrandSummaryController() : base(new RptWholesaleProfitBrandSummaryAppService())
        {
        }
    }
}
