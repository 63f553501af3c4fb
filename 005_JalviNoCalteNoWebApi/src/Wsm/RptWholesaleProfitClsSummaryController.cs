/*
 * Adds no members: BaseReportController is bound to RptWholesaleProfitClsSummaryDTO and a fresh
 * RptWholesaleProfitClsSummaryAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleProfitClsSummaryController : BaseReportController<RptWholesaleProfitClsSummaryDTO>
    {
        public RptWholesaleProfitClsSummaryController() : base(new RptWholesaleProfitClsSummaryAppService())
        {
        }
    }
}
