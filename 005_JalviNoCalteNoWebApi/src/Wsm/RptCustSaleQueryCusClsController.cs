/*
 * Adds no members: BaseReportController is bound to RptCustSaleQueryCusClsDTO and a fresh
 * RptCustSaleQueryCusClsAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptCustSaleQueryCusClsController : BaseReportController<RptCustSaleQueryCusClsDTO>
    {
        public RptCustSaleQueryCusClsController() : base(new RptCustSaleQueryCusClsAppService())
        {
        }
    }
}
