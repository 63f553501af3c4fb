/*
 * Adds no members: BaseReportController is bound to RptWholesaleProfitSheetSummaryDTO and a fresh
 * RptWholesaleProfitSheetSummaryAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleProfitSheetSummaryController : BaseReportController<RptWholesaleProfitSheetSummaryDTO>
    {
        public RptWholesaleProfitSheetSummaryController() : base(new RptWholesaleProfitSheetSummaryAppService())
        {
        }
    }
}
