/*
 * Adds no members of its own; the constructor hands BaseReportController a new
 * RptSaleCommissionsSummaryAppService, so every action comes from the base class.
 */
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    /// <summary>
    ///  销售提成表接口
    /// </summary>
    public class RptSaleCommissionsSummaryController : BaseReportController<RptSaleCommissionsSummaryDTO>
    {
        public RptSaleCommissionsSummaryController() : base(new RptSaleCommissionsSummaryAppService())
        {
        }
    }
}
