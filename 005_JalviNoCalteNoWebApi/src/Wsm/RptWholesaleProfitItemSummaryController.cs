/*
 * Adds no members: BaseReportController is bound to RptWholesaleProfitItemSummaryDTO and a fresh
 * RptWholesaleProfitItemSummaryAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleProfitItemSummaryController : BaseReportController<RptWholesaleProfitItemSummaryDTO>
    {
        public RptWholesaleProfitItemSummaryController() : base(new RptWholesaleProfitItemSummaryAppService())
        {
        }
    }
}
