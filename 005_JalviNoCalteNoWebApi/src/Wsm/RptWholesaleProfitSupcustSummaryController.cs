/*
 * Adds no members: BaseReportController is bound to RptWholesaleProfitSupcustSummaryDTO and a
 * fresh RptWholesaleProfitSupcustSummaryAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleProfitSupcustSummaryController : BaseReportController<RptWholesaleProfitSupcustSummaryDTO>
    {
        public RptWholesaleProfitSupcustSummaryController() : base(new RptWholesaleProfitSupcustSummaryAppService())
        {
        }
    }
}
