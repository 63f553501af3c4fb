/*
 * Adds no members of its own; the constructor hands BaseReportController a new
 * RptSaleCommissionsBrandAppService, so every action comes from the base class.
 */
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    /// <summary>
    ///  销售提成表品牌汇总接口
    /// </summary>
    public class RptSaleCommissionsBrandController : BaseReportController<RptSaleCommissionsBrandDTO>
    {
        public RptSaleCommissionsBrandController() : base(new RptSaleCommissionsBrandAppService())
        {
        }
    }
}
