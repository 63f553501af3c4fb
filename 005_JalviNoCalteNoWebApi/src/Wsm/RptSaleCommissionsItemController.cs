/*
 * Adds no members of its own; the constructor hands BaseReportController a new
 * RptSaleCommissionsItemAppService, so all actions come from the base.
 */
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    /// <summary>
    ///  销售提成表货品汇总接口
    /// </summary>
    public class RptSaleCommissionsItemController : BaseReportController<RptSaleCommissionsItemDTO>
    {
        public RptSaleCommissionsItemController() : base(new RptSaleCommissionsItemAppService())
        {
        }
    }
}
