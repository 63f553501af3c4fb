/*
 * Cashier daily target report endpoint with no members of its own. All request handling is
 * inherited from the base report controller, which receives a new RptTargetOperDayAppService.
 */
using System.Web.Http.Controllers;
using System.Web.Http;
using System.Web.Http.Cors;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Application.Md;
using JalviNo.CalteNo.Application.Rpt;
using JalviNo.eShop.BLL;
using JalviNo.eShop.Model;


namespace JalviNo.CalteNo.WebApi.Rpt
{
    /// <summary>
    /// 收银员每日目标
    /// </summary>
    public class RptTargetOperDayController : BaseReportController<RptTargetOperDayDTO>
    {
        public RptTargetOperDayController()
            : base(new RptTargetOperDayAppService())
        {
        }

    }
}
