/*
 * Category sales analysis report endpoint. The base report controller is built around a new
 * RptSaleSummaryClsAnalyzeAppService, and GetReportSum sends the posted filters plus the caller's
 * login scope to that service to get the summary totals.
 */
using System.Collections.Generic;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Rpt;
using JalviNo.eShop.BLL;
using JalviNo.eShop.Model;
using APP = JalviNo.CalteNo.Application;

namespace JalviNo.CalteNo.WebApi.Rpt
{
    /// <summary>
    /// 分类分析
    /// </summary>
    public class RptSaleSummaryClsAnalyzeController : BaseReportController<RptSaleSummaryClsAnalyzeDTO>
    {
        public RptSaleSummaryClsAnalyzeController()
            : base(new RptSaleSummaryClsAnalyzeAppService())
        {
        }

        /// <summary>
        /// Typed view of the base class's ReportAS. The cast throws InvalidCastException if
        /// ReportAS holds any other service type.
        /// </summary>
        public RptSaleSummaryClsAnalyzeAppService RSAS { get { return (RptSaleSummaryClsAnalyzeAppService)ReportAS; } }



        protected override ReportSumDTO<RptSaleSummaryClsAnalyzeDTO> GetReportSum([FromBody] JObject data)
        {
            // The body must carry gridFlag. If the key is absent, the indexer returns null and
            // calling ToObject on it throws.
            string gridFlag = data["gridFlag"].ToObject<string>();

            ReportSumDTO<RptSaleSummaryClsAnalyzeDTO> sumDto = new ReportSumDTO<RptSaleSummaryClsAnalyzeDTO>();
            Dictionary<string, JToken> dicParams = CreateDic(data);
            sumDto = RSAS.CreateReportSum(dicParams, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo);

            return sumDto;
        }


    }
}
