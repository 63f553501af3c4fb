/*
 * Exposes the product stock statistics report through BaseReportController, but replaces the
 * summary step so the footer row and total come from
 * RptStockQueryWsAnalyzeAppService.CreateReportSum using the current user's context.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application.Stm;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Application.Core;

namespace JalviNo.CalteNo.WebApi.Stm
{
    /// <summary>
    /// 商品库存统计
    /// </summary>
    public class RptStockQueryWsAnalyzeController : BaseReportController<RptStockQueryWsAnalyzeDTO>
    {
        public RptStockQueryWsAnalyzeController() : base(new RptStockQueryWsAnalyzeAppService())
        {
        }

        public RptStockQueryWsAnalyzeAppService RSAS { get { return (RptStockQueryWsAnalyzeAppService)ReportAS; } }

        /// <summary>
        /// Requires gridFlag in the request: a missing key yields a null token, and calling
        /// ToObject on it throws. The empty ReportSumDTO created first is replaced by whatever
        /// CreateReportSum returns for the request dictionary plus operator, branch, trade type and
        /// area.
        /// </summary>
        protected override ReportSumDTO<RptStockQueryWsAnalyzeDTO> GetReportSum([FromBody]JObject data)
        {
            var gridFlag = data["gridFlag"].ToObject<string>();

            ReportSumDTO<RptStockQueryWsAnalyzeDTO> result = new ReportSumDTO<RptStockQueryWsAnalyzeDTO>();

            Dictionary<string, JToken> dicData = CreateDic(data);
            result = RSAS.CreateReportSum(dicData, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo);

            return result;
        }
    }
}
