/*
 * Hong Kong and Macau online consumption data view endpoint. It adds no actions of its own; the
 * base report controller does all request handling around a new RptPayFlowHKAppService.
 */
using System.Web.Http.Controllers;
using System.Web.Http;
using System.Web.Http.Cors;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Application.Md;
using JalviNo.CalteNo.Application.Rtm;
using JalviNo.eShop.BLL;
using JalviNo.eShop.Model;


namespace JalviNo.CalteNo.WebApi.Rtm
{
    /// <summary>
    /// 港澳网上消费数据视图
    /// </summary>
    public class RptPayFlowHKController : BaseReportController<RptPayFlowHKDTO>
    {
        public RptPayFlowHKController()
            : base(new RptPayFlowHKAppService())
        {
        }

    }

}
