/*
 * Exposes the routing stock PO report as a controller; all query and export actions come from
 * BaseReportController, backed by RptRoutingStockQueryPOAppService.
 */
using System.Web;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application.Stm;
using JalviNo.CalteNo.Application.Common;

namespace JalviNo.CalteNo.WebApi.Stm
{
    public class RptRoutingStockQueryPOController : BaseReportController<RptRoutingStockQueryPODTO>
    {
        public RptRoutingStockQueryPOController() : base(new RptRoutingStockQueryPOAppService())
        {
        }
    }
}
