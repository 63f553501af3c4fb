/*
 * Sales report endpoint that analyses by member level. The base report controller gets a
 * RptSaleSummaryVipTypeAnalyzeAppService, and GetReportSum forwards the converted filters and the
 * current operator, branch and area to it for the summary.
 */
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Controllers;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Rpt;
using JalviNo.eShop.BLL;
using JalviNo.eShop.Model;

namespace JalviNo.CalteNo.WebApi.Rpt
{
    /// <summary>
    /// 按会员等级分析
    /// </summary>
    public class RptSaleSummaryVipTypeAnalyzeController : BaseReportController<RptSaleSummaryVipTypeAnalyzeDTO>
    {
        public RptSaleSummaryVipTypeAnalyzeController()
            : base(new RptSaleSummaryVipTypeAnalyzeAppService())
        {
        }

        /// <summary>
        /// Casts the base's ReportAS to the member-level service. The cast throws
        /// InvalidCastException on any other type.
        /// </summary>
        public RptSaleSummaryVipTypeAnalyzeAppService RSAS { get { return (RptSaleSummaryVipTypeAnalyzeAppService)ReportAS; } }



        protected override ReportSumDTO<RptSaleSummaryVipTypeAnalyzeDTO> GetReportSum([FromBody] JObject data)
        {
            // The request must include gridFlag. Otherwise ToObject is invoked on null and throws.
            string gridFlag = data["gridFlag"].ToObject<string>();

            ReportSumDTO<RptSaleSummaryVipTypeAnalyzeDTO> sumDto = new ReportSumDTO<RptSaleSummaryVipTypeAnalyzeDTO>();
            Dictionary<string, JToken> dicParams = CreateDic(data);
            // Scope arguments are read from the current login rather than from the posted data.
            sumDto = RSAS.CreateReportSum(dicParams, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo);

            return sumDto;
        }

    }

}
