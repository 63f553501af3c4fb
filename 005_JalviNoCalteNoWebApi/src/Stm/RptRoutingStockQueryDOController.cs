/*
 * Exposes the routing stock DO report as a controller; all query and export actions come from
 * BaseReportController, backed by RptRoutingStockQueryDOAppService.
 */
using System.Web;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application.Stm;
using JalviNo.CalteNo.Application.Common;

namespace JalviNo.CalteNo.WebApi.Stm
{
    public class RptRoutingStockQueryDOController : BaseReportController<RptRoutingStockQueryDODTO>
    {
        public RptRoutingStockQueryDOController() : base(new RptRoutingStockQueryDOAppService())
        {
        }
    }
}
