/*
 * Sales report endpoint that analyses by salesclerk. The base report controller wraps a
 * RptSaleSummarySellerAnalyzeAppService, and GetReportSum passes it the converted request filters
 * along with the caller's operator, branch and area context.
 */
using System.Collections.Generic;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Rpt;
using JalviNo.eShop.BLL;
using JalviNo.eShop.Model;

namespace JalviNo.CalteNo.WebApi.Rpt
{
    /// <summary>
    /// 按营业员分析
    /// </summary>
    public class RptSaleSummarySellerAnalyzeController : BaseReportController<RptSaleSummarySellerAnalyzeDTO>
    {
        public RptSaleSummarySellerAnalyzeController()
            : base(new RptSaleSummarySellerAnalyzeAppService())
        {
        }

        /// <summary>
        /// Exposes ReportAS as the seller service. The cast throws InvalidCastException if ReportAS
        /// is of another type.
        /// </summary>
        public RptSaleSummarySellerAnalyzeAppService RSAS { get { return (RptSaleSummarySellerAnalyzeAppService)ReportAS; } }





        protected override ReportSumDTO<RptSaleSummarySellerAnalyzeDTO> GetReportSum([FromBody] JObject data)
        {
            // Requires a gridFlag key. An absent key yields null here, and ToObject then throws.
            string gridFlag = data["gridFlag"].ToObject<string>();

            ReportSumDTO<RptSaleSummarySellerAnalyzeDTO> sumDto = new ReportSumDTO<RptSaleSummarySellerAnalyzeDTO>();
            Dictionary<string, JToken> dicParams = CreateDic(data);
            sumDto = RSAS.CreateReportSum(dicParams, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo);

            return sumDto;
        }

    }
}
