/*
 * Exposes the store product statistics report through the shared BaseReportController actions,
 * backed by RptStockQueryBranchAnalyzeAppService; RSAS gives the base's ReportAS cast to that type
 * for report-specific calls.
 */
using System.Web;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application.Stm;
using JalviNo.CalteNo.Application.Common;

namespace JalviNo.CalteNo.WebApi.Stm
{
    /// <summary>
    /// 门店商品统计
    /// </summary>
    public class RptStockQueryBranchAnalyzeController : BaseReportController<RptStockQueryBranchAnalyzeDTO>
    {
        public RptStockQueryBranchAnalyzeController() : base(new RptStockQueryBranchAnalyzeAppService())
        {
        }

        public RptStockQueryBranchAnalyzeAppService RSAS { get { return (RptStockQueryBranchAnalyzeAppService)ReportAS; } }
    }
}
