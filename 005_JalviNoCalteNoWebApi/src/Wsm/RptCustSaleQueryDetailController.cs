/*
 * Adds no members: BaseReportController is bound to RptCustSaleQueryDetailDTO and a fresh
 * RptCustSaleQueryDetailAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptCustSaleQueryDetailController : BaseReportController<RptCustSaleQueryDetailDTO>
    {
        public RptCustSaleQueryDetailController() : base(new RptCustSaleQueryDetailAppService())
        {
        }
    }
}
