/*
 * Binds BaseReportController to a new RptWholesaleProfitBigClsSummaryAppService, reusing the
 * RptWholesaleProfitClsSummaryDTO row type.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleProfitBigClsSummaryController : BaseReportController<RptWholesaleProfitClsSummaryDTO>
    {
        public RptWholesaleProfitBigClsSummaryController() : base(new RptWholesaleProfitBigClsSummaryAppService())
        {
        }
    }
}
