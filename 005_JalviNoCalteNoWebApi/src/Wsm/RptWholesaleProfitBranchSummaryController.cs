/*
 * Adds no members: BaseReportController is bound to RptWholesaleProfitBranchSummaryDTO and a fresh
 * RptWholesaleProfitBranchSummaryAppService instance.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleProfitBranchSummaryController : BaseReportController<RptWholesaleProfitBranchSummaryDTO>
    {
        public RptWholesaleProfitBranchSummaryController() : base(new RptWholesaleProfitBranchSummaryAppService())
        {
        }
    }
}
