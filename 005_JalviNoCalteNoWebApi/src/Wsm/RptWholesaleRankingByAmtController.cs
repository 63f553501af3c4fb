/*
 * Adds no members of its own; the constructor hands BaseReportController a new
 * RptWholesaleRankingByAmtAppService, so every action comes from the base class.
 */
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    /// <summary>
    ///  订货金额统计表接口
    /// </summary>
    public class RptWholesaleRankingByAmtController : BaseReportController<RptWholesaleRankingByAmtDTO>
    {
        public RptWholesaleRankingByAmtController() : base(new RptWholesaleRankingByAmtAppService())
        {
        }
    }
}
