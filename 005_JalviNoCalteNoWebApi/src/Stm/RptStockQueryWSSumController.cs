/*
 * Serves the product stock summary report, taking its grouped report actions from
 * BaseGroupReportController and adding PosPrint, which builds print data for a set-top box.
 * PosPrint turns the request into a dictionary, passes it with the current operator, branch, trade
 * type and area to the service, and reports failure whenever the service fills the error message.
 */
namespace JalviNo.CalteNo.WebApi.Stm
{
    using Newtonsoft.Json.Linq;
    using JalviNo.CalteNo.Application.Core;
    using JalviNo.CalteNo.Application.SQS;
    using JalviNo.CalteNo.Application.Stm;
    using JalviNo.CalteNo.Common;
    using System.Collections.Generic;
    using System.Web.Http;

    /// <summary>
    /// 商品库存汇总
    /// </summary>
    public class RptStockQueryWSSumController : BaseGroupReportController<RptStockQueryWSSumDTO>
    {
        private RptStockQueryWSSumAppService AppService
        {
            get
            {
                // The as cast yields null rather than throwing when BaseAS is not this service
                // type, so a mismatch would only show up as a NullReferenceException at the call
                // site.
                return BaseAS as RptStockQueryWSSumAppService;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public RptStockQueryWSSumController() : base(new RptStockQueryWSSumAppService())
        {
        }

        /// <summary>
        /// 机顶盒打印
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<PosPrintDTO> PosPrint([FromBody]JObject data)
        {
            var result = new QueryOneResponseDTO<PosPrintDTO>();

            #region 参数验证

            if (data == null)
            {
                result.success = false;
                result.message = string.Format(Message.ArgNull, "data");
                return result;
            }

            #endregion

            Dictionary<string, JToken> dicData = CreateDic(data);
            string errMsg = "";

            // errMsg is passed by ref so the service can report a failure through it instead of an
            // exception; exceptions from the service are not caught in this method.
            PosPrintDTO printData = AppService.PosPrint(dicData, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo, ref errMsg);
            // Success is judged by errMsg alone: any non-empty text marks failure and printData is
            // left out; otherwise printData is returned as data even if it is null.
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.success = false;
                result.message = errMsg;
            }
            else
            {
                result.data = printData;
            }

            return result;
        }
    }
}
