/*
 * Extends the shared report controller with one POST action that returns a page of sheet numbers
 * for a popup list. The body must carry rows and page, and may carry a query. The query has its
 * hyphens removed before the typed service from RptAS runs the lookup for the current branch and
 * trade type. Validation failures and any exception come back as an unsuccessful grid response
 * with a message, not as an HTTP error.
 */
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Wsm;
using JalviNo.CalteNo.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Web.Http;

namespace JalviNo.CalteNo.WebApi.Wsm
{
    /// <summary>
    ///  过期订货会查询接口
    /// </summary>
    public class RptExpiredOrderQueryController : BaseReportController<RptExpiredOrderQueryDTO>
    {
        public RptExpiredOrderQueryController() : base(new RptExpiredOrderQueryAppService())
        {
        }

        /// <summary>
        /// Casts the service held by the base back to its concrete type; because it uses as, it
        /// yields null if the base held any other type.
        /// </summary>
        public RptExpiredOrderQueryAppService RptAS
        {
            get { return BaseAS as RptExpiredOrderQueryAppService; }
        }

        /// <summary>
        /// 子弹出列表数据查询
        /// </summary>
        /// <param name="data">参数</param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<object> QuerySheetNoList([FromBody] JObject data)
        {
            var result = new GridResponseDTO<object>();
            try
            {
                // A missing body, rows or page each returns at once with success false and the key
                // name formatted into Message.ArgNull.
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                if (data["rows"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "rows");
                    return result;
                }
                if (data["page"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "page");
                    return result;
                }
                // rows and page may still be JSON null, which passes a null size or index on to
                // the service; a non-numeric value throws in ToObject and ends in the catch.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                // The empty default applies only when the key is absent from the body.
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                // Hyphens are stripped before searching, so AB-12-3 is searched as AB123.
                query = query.Replace("-", "");
                int total = 0;
                var list = RptAS.QuerySheetNoList("SS", CurrentBranchNo, CurrentBranchTradeType, query, page, rows, out total);
                // A null or empty list leaves rows empty, while total from the out parameter is
                // still reported.
                if (list != null && list.Count > 0)
                {
                    result.rows.AddRange(list);
                }
                result.total = total;
                return result;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed conversion, is reported through its message
                // with success false.
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
    }
}
