/*
 * Adds no members: BaseReportController is bound to RptWholesaleItemClsQuerySheetSummaryDTO and a
 * fresh RptWholesaleItemClsQuerySheetSummaryAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleItemClsQuerySheetSummaryController : BaseReportController<RptWholesaleItemClsQuerySheetSummaryDTO>
    {
        public RptWholesaleItemClsQuerySheetSummaryController() : base(new RptWholesaleItemClsQuerySheetSummaryAppService())
        {
        }
    }
}
