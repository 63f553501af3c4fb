/*
 * Adds one parameter to the requests of four base report operations and otherwise defers to the
 * base report controller, built over a new app service object per controller instance. Query,
 * QueryPrintData, Export and CreateReportSum all add IsSupVisible to the incoming JObject, taken
 * from the base member CurrentBranchSupVisible. Each returns whatever the matching base method
 * returns for that object.
 */
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Fim;

namespace JalviNo.CalteNo.WebApi.Fim
{
    /// <summary>
    /// 供应商资金-供应商订转账明细表控制器
    /// </summary>
    public class RptSupplierFundsQueryPrePaymentDetailController : BaseReportController<RptSupplierFundsQueryPrePaymentDetailDTO>
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public RptSupplierFundsQueryPrePaymentDetailController()
            : base(new RptSupplierFundsQueryPrePaymentDetailAppService())
        { }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="data">查询参数JObject</param>
        /// <returns>查询响应DTO</returns>
        public override GridResponseDTO<RptSupplierFundsQueryPrePaymentDetailDTO> Query(JObject data)
        {
            // Because Add rejects a duplicate name, a request JObject that already holds
            // IsSupVisible makes this call throw instead of being overwritten.
            data.Add(new JProperty("IsSupVisible", CurrentBranchSupVisible));

            return base.Query(data);
        }

        /// <summary>
        /// 查询打印数据
        /// </summary>
        /// <param name="data">查询参数JObject</param>
        /// <returns>查询响应DTO</returns>
        public override QueryListResponseDTO<RptSupplierFundsQueryPrePaymentDetailDTO> QueryPrintData(Newtonsoft.Json.Linq.JObject data)
        {
            data.Add(new JProperty("IsSupVisible", CurrentBranchSupVisible));

            return base.QueryPrintData(data);
        }
        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="data">查询参数JObject</param>
        /// <returns>导出结果</returns>
        public override ExportResponseDTO Export(JObject data)
        {
            // Export sends the base the same amended parameters as Query and QueryPrintData.
            data.Add(new JProperty("IsSupVisible", CurrentBranchSupVisible));

            return base.Export(data);
        }

        /// <summary>
        /// 生成报表统计数据
        /// </summary>
        /// <param name="data">参数JObject</param>
        /// <returns>结果</returns>
        public override QueryOneResponseDTO<bool> CreateReportSum(JObject data)
        {

            data.Add(new JProperty("IsSupVisible", CurrentBranchSupVisible));

            return base.CreateReportSum(data);
        }
    }
}
