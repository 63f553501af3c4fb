/*
 * Serves a paged report grid and the branch lookups that go with it. Query checks for the required
 * rows, page and gridFlag keys, works out the sort direction, and takes the footer row, total and
 * report time from GetReportSum. It then turns the page into an inclusive row-number range and
 * asks RptImflowQueryAppService for those rows. Export adds an IsQueryByProc flag and leaves the
 * rest to the base class. Query, QueryBranches and QueryBranchById catch any exception and reply
 * with a fixed message telling the user to finish the old account book configuration.
 */
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.SQS;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.WebApi.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace JalviNo.CalteNo.WebApi.SQS
{
    public class RptImflowQueryController : BaseReportController<RptImflowQueryDTO>
    {
        /// <summary>
        /// Holds the same service as BaseAS, typed as the concrete class so that its
        /// report-specific methods can be called.
        /// </summary>
        protected RptImflowQueryAppService rptQsv;
        public RptImflowQueryController()
            : base(new RptImflowQueryAppService())
        {
            // This relies on BaseAS being the RptImflowQueryAppService passed to the base
            // constructor; any other type would make the cast throw InvalidCastException.
            rptQsv = (RptImflowQueryAppService)BaseAS;
        }
        public override GridResponseDTO<RptImflowQueryDTO> Query(JObject data)
        {
            GridResponseDTO<RptImflowQueryDTO> response = new GridResponseDTO<RptImflowQueryDTO>();
            try
            {

                if (data == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "data");
                    return response;
                }
                if (data["rows"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "rows");
                    return response;
                }
                if (data["page"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "page");
                    return response;
                }
                // gridFlag is only checked for presence here; the whole data object is passed on
                // to GetReportSum and CreateDic.
                if (data["gridFlag"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "gridFlag");
                    return response;
                }
                // ToObject<int> throws on a value that cannot be converted, and the catch below
                // turns that into the configuration message.
                int pageSize = data["rows"].ToObject<int>();
                int pageNo = data["page"].ToObject<int>();


                string sortField = data["sort"] != null ? data["sort"].ToObject<string>() : null;
                string sortOrder = data["order"] != null ? data["order"].ToObject<string>() : null;

                bool isAsc = true;
                // The order is descending only when a sort field is given and order is exactly
                // "desc", so "DESC" or a missing field gives ascending.
                if (!string.IsNullOrEmpty(sortField) && sortOrder == "desc")
                {
                    isAsc = false;
                }

                ReportSumDTO<RptImflowQueryDTO> reportSum = GetReportSum(data);
                DateTime? reportTime = null;
                // With no summary, the response gets no footer row, the total keeps its default
                // and reportTime stays null for the row query.
                if (reportSum != null)
                {
                    response.footer.Add(reportSum.row);
                    response.total = reportSum.total;
                    reportTime = reportSum.time;
                }

                Dictionary<string, JToken> p = CreateDic(data);

                // For page 3 with 20 rows, minRowNo is 41 and maxRowNo is 60, and page 1 gives 1
                // to 20, so the bounds are 1-based and inclusive.
                int minRowNo = (pageNo - 1) * pageSize + 1;
                int maxRowNo = minRowNo + pageSize - 1;

                var list = rptQsv.Query(minRowNo, maxRowNo, sortField, isAsc, p, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType,IsAreaLogin,CurrentAreaNo, reportTime);
                // A null result leaves rows at whatever the response was built with.
                if (list != null)
                {
                    response.rows = list;
                }
                return response;
            }
            catch (Exception ex)
            {
                // The exception's own message is discarded and replaced by the fixed configuration
                // text.
                response.success = false;
                response.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
                return response;
            }
            
           
            
        }

        public override ExportResponseDTO Export(JObject data)
        {
            // JObject.Add throws if the posted object already has an IsQueryByProc property, and a
            // null data fails here, outside any catch.
            data.Add(new JProperty("IsQueryByProc", true));
            return base.Export(data);
        }

        [HttpPost]
        public override GridResponseDTO<BranchDTO> QueryBranches([FromBody]JObject data)
        {
            GridResponseDTO<BranchDTO> response = new GridResponseDTO<BranchDTO>();
            try
            {
                if (data == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "data");
                    return response;
                }
                Dictionary<string, JToken> p = CreateDic(data);
                int total = 0;
                var list = new List<BranchDTO>();
                list = rptQsv.QueryBranches(p);
                // If the service returns null, OrderBy throws and the catch turns it into the
                // configuration message, so the null check below only matters for an empty list.
                list = list.OrderBy(t => t.id).ToList();
                // The total is simply the number of branches returned, because this action does
                // not page them.
                total = list.Count;
                if (list != null && list.Count > 0)
                {
                    response.rows.AddRange(list);
                }
                response.total = total;
                return response;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
                return response;
            }
           
        }

        [HttpPost]
        public override QueryOneResponseDTO<BranchDTO> QueryBranchById([FromBody]JObject data)
        {
            QueryOneResponseDTO<BranchDTO> response = new QueryOneResponseDTO<BranchDTO>();
            try
            {
                if (data == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "data");
                    return response;
                }
                if (data["id"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "id");
                    return response;
                }
                string id = data["id"].ToObject<string>();
                // An id that is only whitespace is rejected, but a non-blank id is passed to the
                // service untrimmed.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    response.success = false;
                    response.message = string.Format("请输入分店编码！", id);
                    return response;
                }
                var list = new List<BranchDTO>();
                list = rptQsv.QueryBranchById(id);
                if (list != null && list.Count > 0)
                {
                    // With several matches, data stays null and count gives how many, so the
                    // client can tell an ambiguous id from a missing one, where count is 0.
                    if (list.Count > 1)
                    {
                        response.data = null;
                        response.count = list.Count;
                    }
                    else
                    {
                        response.data = list[0];
                        response.count = list.Count;
                    }
                }
                else
                {
                    // success is not changed here, so only a count of 0 and the message show that
                    // the branch was not found.
                    response.data = null;
                    response.count = 0;
                    response.message = string.Format("分店【{0}】不存在！", id);
                }
                return response;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
                return response;
            }
           
        }
    }
}
