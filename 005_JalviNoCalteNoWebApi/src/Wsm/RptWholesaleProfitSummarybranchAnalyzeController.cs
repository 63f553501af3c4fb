/*
 * Overrides GetReportSum so the summary is built by the concrete service rather than the base. The
 * request is converted by CreateDic and passed to CreateReportSum together with the current
 * operator, branch, trade type, area-login flag and area number. The result is returned unchanged.
 */
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleProfitSummarybranchAnalyzeController : BaseReportController<RptWholesaleProfitSummarybranchAnalyzeDTO>
    {
        public RptWholesaleProfitSummarybranchAnalyzeController() : base(new RptWholesaleProfitSummarybranchAnalyzeAppService())
        {

        }
        /// <summary>
        /// Reads ReportAS, not BaseAS; as gives null if another service type is held, and
        /// GetReportSum would then throw.
        /// </summary>
        public RptWholesaleProfitSummarybranchAnalyzeAppService OwnerAS
        {
            get { return this.ReportAS as RptWholesaleProfitSummarybranchAnalyzeAppService; }
        }
        protected override ReportSumDTO<RptWholesaleProfitSummarybranchAnalyzeDTO> GetReportSum(JObject data)
        {
            var gridFlag = data["gridFlag"].ToObject<string>();
            ReportSumDTO<RptWholesaleProfitSummarybranchAnalyzeDTO> reportSum = new ReportSumDTO<RptWholesaleProfitSummarybranchAnalyzeDTO>();

            var dic = this.CreateDic(data);
            // The service decides the whole sum from the converted request and the login context.
            reportSum = OwnerAS.CreateReportSum(dic, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo);

            return reportSum;
        }
    }
}
