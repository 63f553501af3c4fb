/*
 * Exposes the brand product statistics report through the shared BaseReportController actions,
 * backed by RptStockQueryBrandAnalyzeAppService; RSAS gives the base's ReportAS cast to that type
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
    /// 品牌商品统计
    /// </summary>
    public class RptStockQueryBrandAnalyzeController : BaseReportController<RptStockQueryBrandAnalyzeDTO>
    {
        public RptStockQueryBrandAnalyzeController() : base(new RptStockQueryBrandAnalyzeAppService())
        {
        }

        public RptStockQueryBrandAnalyzeAppService RSAS { get { return (RptStockQueryBrandAnalyzeAppService)ReportAS; } }
    }
}
