/*
 * Adds no members: BaseReportController is bound to RptWholesaleItemClsQueryDetailDTO and a new
 * RptWholesaleItemClsQueryDetailAppService.
 */
using JalviNo.CalteNo.Application.Wsm;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    public class RptWholesaleItemClsQueryDetailController : BaseReportController<RptWholesaleItemClsQueryDetailDTO>
    {
        public RptWholesaleItemClsQueryDetailController() : base(new RptWholesaleItemClsQueryDetailAppService())
        {
        }
    }
}
