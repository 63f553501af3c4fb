/*
 * Adds no members: BaseReportController is bound to RptCustSaleQueryCusSummaryDTO and a fresh
 * RptCustSaleQueryCusSummaryAppService instance.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptCustSaleQueryCusSummaryController : BaseReportController<RptCustSaleQueryCusSummaryDTO>
    {
        public RptCustSaleQueryCusSummaryController() : base(new RptCustSaleQueryCusSummaryAppService())
        {
        }
    }
}
