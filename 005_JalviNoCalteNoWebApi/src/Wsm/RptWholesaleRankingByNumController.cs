/*
 * Adds no members of its own; the constructor hands BaseReportController a new
 * RptWholesaleRankingByNumAppService, so every action comes from the base class.
 */
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    /// <summary>
    ///  订货数量统计表接口
    /// </summary>
    public class RptWholesaleRankingByNumController : BaseReportController<RptWholesaleRankingByNumDTO>
    {
        public RptWholesaleRankingByNumController() : base(new RptWholesaleRankingByNumAppService())
        {
        }
    }
}
