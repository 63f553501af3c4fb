/*
 * Adds no members of its own; the constructor gives BaseReportController a new
 * RptCustSaleQueryCusOperAppService for RptCustSaleQueryCusOperDTO rows.
 */
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptCustSaleQueryCusOperController : BaseReportController<RptCustSaleQueryCusOperDTO>
    {
        public RptCustSaleQueryCusOperController() : base(new RptCustSaleQueryCusOperAppService())
        {
        }
    }
}
