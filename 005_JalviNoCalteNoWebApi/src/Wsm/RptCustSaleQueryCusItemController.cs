/*
 * Adds no members: BaseReportController is bound to RptCustSaleQueryCusItemDTO and a fresh
 * RptCustSaleQueryCusItemAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptCustSaleQueryCusItemController : BaseReportController<RptCustSaleQueryCusItemDTO>
    {
        public RptCustSaleQueryCusItemController() : base(new RptCustSaleQueryCusItemAppService())
        {
        }
    }
}
