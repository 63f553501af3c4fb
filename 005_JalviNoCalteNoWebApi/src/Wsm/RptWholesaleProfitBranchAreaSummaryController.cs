/*
 * Adds no members: BaseReportController is bound to RptWholesaleProfitBranchAreaSummaryDTO and a
 * new RptWholesaleProfitBranchAreaSummaryAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleProfitBranchAreaSummaryController : BaseReportController<RptWholesaleProfitBranchAreaSummaryDTO>
    {
        public RptWholesaleProfitBranchAreaSummaryController() : base(new RptWholesaleProfitBranchAreaSummaryAppService())
        {
        }
    }
}
