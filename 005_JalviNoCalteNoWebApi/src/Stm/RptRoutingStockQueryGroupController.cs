/*
 * Exposes the routing stock group report as a controller; all query and export actions come from
 * BaseReportController, backed by RptRoutingStockQueryGroupAppService.
 */
using System.Web;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application.Stm;
using JalviNo.CalteNo.Application.Common;

namespace JalviNo.CalteNo.WebApi.Stm
{
    public class RptRoutingStockQueryGroupController : BaseReportController<RptRoutingStockQueryGroupDTO>
    {
        public RptRoutingStockQueryGroupController() : base(new RptRoutingStockQueryGroupAppService())
        {
        }
    }
}
