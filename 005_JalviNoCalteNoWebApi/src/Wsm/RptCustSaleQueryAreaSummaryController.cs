/*
 * Adds no members of its own: it binds BaseReportController to RptCustSaleQueryAreaSummaryDTO and
 * a new RptCustSaleQueryAreaSummaryAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptCustSaleQueryAreaSummaryController : BaseReportController<RptCustSaleQueryAreaSummaryDTO>
    {
        public RptCustSaleQueryAreaSummaryController() : base(new RptCustSaleQueryAreaSummaryAppService())
        {
        }
    }
}
