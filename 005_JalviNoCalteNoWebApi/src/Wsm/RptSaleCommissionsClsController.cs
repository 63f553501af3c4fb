/*
 * Adds no members of its own; the constructor hands BaseReportController a new
 * RptSaleCommissionsClsAppService, so all actions come from the base.
 */
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    /// <summary>
    ///  销售提成表分类汇总接口
    /// </summary>
    public class RptSaleCommissionsClsController : BaseReportController<RptSaleCommissionsClsDTO>
    {
        public RptSaleCommissionsClsController() : base(new RptSaleCommissionsClsAppService())
        {
        }
    }
}
