/*
 * Binds BaseReportController to a new RptCustSaleQueryCusBigClsAppService, reusing the
 * RptCustSaleQueryCusClsDTO row type shared with RptCustSaleQueryCusClsController.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptCustSaleQueryCusBigClsController : BaseReportController<RptCustSaleQueryCusClsDTO>
    {
        public RptCustSaleQueryCusBigClsController() : base(new RptCustSaleQueryCusBigClsAppService())
        {
        }
    }
}
