/*
 * Adds no members of its own; the constructor hands BaseReportController a new
 * RptSaleCommissionsDetailAppService, so every action comes from the base class.
 */
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    /// <summary>
    ///  销售提成表明细查询汇总接口
    /// </summary>
    public class RptSaleCommissionsDetailController : BaseReportController<RptSaleCommissionsDetailDTO>
    {
        public RptSaleCommissionsDetailController() : base(new RptSaleCommissionsDetailAppService())
        {
        }
    }
}
