/*
 * Exposes the product category statistics report through the shared BaseReportController actions,
 * backed by RptStockQueryClsAnalyzeAppService; RSAS gives the base's ReportAS cast to that type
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
    /// 商品品类统计
    /// </summary>
    public class RptStockQueryClsAnalyzeController : BaseReportController<RptStockQueryClsAnalyzeDTO>
    {
        public RptStockQueryClsAnalyzeController() : base(new RptStockQueryClsAnalyzeAppService())
        {
        }

        public RptStockQueryClsAnalyzeAppService RSAS { get { return (RptStockQueryClsAnalyzeAppService)ReportAS; } }
    }
}
