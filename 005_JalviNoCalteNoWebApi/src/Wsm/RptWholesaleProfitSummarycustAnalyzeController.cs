/*
 * Overrides GetReportSum so the concrete service produces the summary. CreateDic converts the
 * request, and CreateReportSum receives it with the current operator, branch, trade type,
 * area-login flag and area number. Its result is returned as is.
 */
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleProfitSummarycustAnalyzeController : BaseReportController<RptWholesaleProfitSummarycustAnalyzeDTO>
    {
        public RptWholesaleProfitSummarycustAnalyzeController() : base(new RptWholesaleProfitSummarycustAnalyzeAppService())
        {

        }
        /// <summary>
        /// Cast with as from ReportAS, so it is null when the held service is of another type and
        /// GetReportSum would fail.
        /// </summary>
        public RptWholesaleProfitSummarycustAnalyzeAppService OwnerAS
        {
            get { return this.ReportAS as RptWholesaleProfitSummarycustAnalyzeAppService; }
        }
        protected override ReportSumDTO<RptWholesaleProfitSummarycustAnalyzeDTO> GetReportSum(JObject data)
        {
            var gridFlag = data["gridFlag"].ToObject<string>();
            ReportSumDTO<RptWholesaleProfitSummarycustAnalyzeDTO> reportSum = new ReportSumDTO<RptWholesaleProfitSummarycustAnalyzeDTO>();

            var dic = this.CreateDic(data);
            // The service alone builds the sum from the converted request and login context.
            reportSum = OwnerAS.CreateReportSum(dic, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo);

            return reportSum;
        }
    }
}
