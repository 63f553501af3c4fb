/*
 * Adds a group-field requirement on top of the report controller. The four report endpoints first
 * check that the request carries a non-empty groupFields array. When it does not, they return a
 * failed response of the matching type with the ArgNull message; otherwise they hand the same
 * request to the base implementation. The snapshot key is widened with the chosen groups, so the
 * base snapshot lookup and creation keep separate totals for each grouping of the same grid.
 */
using System.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.WebApi
{
    /// <summary>
    /// 分组汇总报表的控制器基类：行按请求勾选的分组（groupFields，数组）汇总。
    /// 查询、打印、导出、生成合计都要有分组；同一表格换了分组就是另一份汇总快照。
    /// </summary>
    /// <typeparam name="T">报表行实体类</typeparam>
    public abstract class BaseGroupReportController<T> : BaseReportController<T> where T : class, new()
    {
        /// <summary>
        /// 传入报表的应用服务
        /// </summary>
        protected BaseGroupReportController(BaseReportAppService<T> reportAS)
            : base(reportAS)
        {
        }

        /// <summary>
        /// 请求没有分组时的出错信息，有分组时为null
        /// </summary>
        private static string CheckGroup(JObject data)
        {
            if (data == null)
            {
                return string.Format(Message.ArgNull, "data");
            }
            // The as-cast turns a missing key or a non-array value, such as a string, into null,
            // so both are refused the same way as an empty array.
            var groups = data["groupFields"] as JArray;
            if (groups == null || groups.Count == 0)
            {
                return string.Format(Message.ArgNull, "groupFields");
            }
            return null;
        }

        public override GridResponseDTO<T> Query(JObject data)
        {
            string error = CheckGroup(data);
            return error == null ? base.Query(data) : new GridResponseDTO<T> { success = false, message = error };
        }

        public override QueryListResponseDTO<T> QueryPrintData(JObject data)
        {
            string error = CheckGroup(data);
            return error == null ? base.QueryPrintData(data) : new QueryListResponseDTO<T> { success = false, message = error };
        }

        public override ExportResponseDTO Export(JObject data)
        {
            string error = CheckGroup(data);
            return error == null ? base.Export(data) : new ExportResponseDTO { success = false, message = error };
        }

        public override QueryOneResponseDTO<bool> CreateReportSum(JObject data)
        {
            string error = CheckGroup(data);
            return error == null ? base.CreateReportSum(data) : new QueryOneResponseDTO<bool> { success = false, message = error };
        }

        /// <summary>
        /// 快照标识带上分组：gridFlag|分组1,分组2
        /// </summary>
        protected override string SnapshotFlag(JObject data)
        {
            // Example: gridFlag "g1" with groupFields ["branch_no","item_no"] gives
            // "g1|branch_no,item_no". The cast relies on CheckGroup having passed on the endpoints
            // above, and groups keep request order, so another order gives another key.
            return base.SnapshotFlag(data) + "|" + string.Join(",", ((JArray)data["groupFields"]).Select(t => t.ToObject<string>()));
        }
    }
}
