/*
 * Adds no members: BaseReportController is bound to RptSSItemQueryDTO and a fresh
 * RptSSItemQueryAppService instance.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    /// <summary>
    ///  货品统计表
    /// </summary>
    public class RptSSItemQueryController : BaseReportController<RptSSItemQueryDTO>
    {
        public RptSSItemQueryController() : base(new RptSSItemQueryAppService())
        {
        }
    }
}
