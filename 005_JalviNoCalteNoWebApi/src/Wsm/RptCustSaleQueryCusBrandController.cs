/*
 * Adds no members: BaseReportController is bound to RptCustSaleQueryCusBrandDTO and a fresh
 * RptCustSaleQueryCusBrandAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptCustSaleQueryCusBrandController : BaseReportController<RptCustSaleQueryCusBrandDTO>
    {
        public RptCustSaleQueryCusBrandController() : base(new RptCustSaleQueryCusBrandAppService())
        {
        }
    }
}
