/*
 * Exposes the routing stock SS report as a controller; all query and export actions come from
 * BaseReportController, backed by RptRoutingStockQuerySSAppService.
 */
using System.Web;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application.Stm;
using JalviNo.CalteNo.Application.Common;

namespace JalviNo.CalteNo.WebApi.Stm
{
    public class RptRoutingStockQuerySSController : BaseReportController<RptRoutingStockQuerySSDTO>
    {
        public RptRoutingStockQuerySSController() : base(new RptRoutingStockQuerySSAppService())
        {
        }
    }
}
