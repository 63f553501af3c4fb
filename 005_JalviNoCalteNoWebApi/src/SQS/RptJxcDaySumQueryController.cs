/*
 * Serves a daily stock-movement summary report through the same steps as the item-sales
 * controller: Query checks the paging fields, gets a summary row through GetReportSum, builds
 * filters with CreateDic, and fetches one page from the report service. Export sets IsQueryByProc
 * before the base export runs. The branch picker and branch-code lookup call the service held in
 * rptQsv. Any exception inside the endpoints that catch becomes one fixed configuration message.
 */
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.SQS;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.WebApi.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace JalviNo.CalteNo.WebApi.SQS
{
    public class RptJxcDaySumQueryController : BaseReportController<RptJxcDaySumQueryDTO>
    {
        /// <summary>
        /// Concrete service instance, read back from BaseAS in the constructor so the branch
        /// lookups can be called.
        /// </summary>
        protected RptJxcDaySumQueryAppService rptQsv;

        public RptJxcDaySumQueryController()
            : base(new RptJxcDaySumQueryAppService())
        {
            this.rptQsv = (RptJxcDaySumQueryAppService)BaseAS;
        }

        /// <summary>
        /// Returns one page of summary rows; total and the footer row come from GetReportSum, so
        /// total counts every matching row, not just this page.
        /// </summary>
        public override GridResponseDTO<RptJxcDaySumQueryDTO> Query(JObject data)
        {
            GridResponseDTO<RptJxcDaySumQueryDTO> result = new GridResponseDTO<RptJxcDaySumQueryDTO>();
            try
            {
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
                // gridFlag is required, though its value is used only by the base helpers that
                // receive data.
                if (data["gridFlag"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "gridFlag");
                    return result;
                }
                int rows = data["rows"].ToObject<int>();
                int page = data["page"].ToObject<int>();
                string sort = data["sort"] != null ? data["sort"].ToObject<string>() : null;
                string order = data["order"] != null ? data["order"].ToObject<string>() : null;
                bool isAsc = true;
                // Descending only when a sort column exists and order is exactly "desc".
                if (!string.IsNullOrEmpty(sort) && order == "desc")
                {
                    isAsc = false;
                }
                //合计
                ReportSumDTO<RptJxcDaySumQueryDTO> reportSumDTO = GetReportSum(data);
                DateTime? sumDate = null;
                if (reportSumDTO != null)
                {
                    result.footer.Add(reportSumDTO.row);
                    result.total = reportSumDTO.total;
                    sumDate = reportSumDTO.time;
                }

                //条件转换
                Dictionary<string, JToken> dic = CreateDic(data);


                //计算所在行号
                int calRow = (page - 1) * rows + 1;
                // Inclusive 1-based range: page 2 with rows 50 gives calRow 51 and toRow 100.
                int toRow = calRow + rows - 1;
                // Passes the range, sort, filters, the caller's operator, branch and area context,
                // and the summary time, which is null when there is no summary.
                List<RptJxcDaySumQueryDTO> list = ((BaseReportAppService<RptJxcDaySumQueryDTO>)rptQsv).Query(calRow, toRow, sort, isAsc, dic, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo, sumDate);
                if (list != null)
                {
                    result.rows = list;
                }
            }
            catch (Exception)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
            }
            return result;
        }

        public override ExportResponseDTO Export(JObject data)
        {
            // No try/catch here: null data, or a request that already holds IsQueryByProc, throws
            // out of the method.
            data.Add(new JProperty("IsQueryByProc", true));
            return base.Export(data);
        }

        /// <summary>
        /// 根据条件查询分店（弹出框）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public override GridResponseDTO<BranchDTO> QueryBranches([System.Web.Http.FromBody] JObject data)
        {
            // Branch picker: filters come from CreateDic, results are sorted by id, and all rows
            // are returned with total equal to their count.
            GridResponseDTO<BranchDTO> result = new GridResponseDTO<BranchDTO>();

            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }


                //条件转换
                Dictionary<string, JToken> dic = CreateDic(data);


                int totalCount = 0;
                List<BranchDTO> list = new List<BranchDTO>();
                list = rptQsv.QueryBranches(dic);


                // A null result from the service makes OrderBy throw, and the catch then reports
                // the configuration message.
                list = list.OrderBy(t => t.id).ToList();

                totalCount = list.Count;
                if (list != null && list.Count > 0)
                {
                    result.rows.AddRange(list);

                }
                result.total = totalCount;

            }
            catch (Exception)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
            }
            return result;
        }

        /// <summary>
        /// 根据编码查询分店
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public override QueryOneResponseDTO<BranchDTO> QueryBranchById([System.Web.Http.FromBody] JObject data)
        {

            // One match fills data; several leave data null with count showing how many; none
            // gives count 0 and a not-found message.
            QueryOneResponseDTO<BranchDTO> result = new QueryOneResponseDTO<BranchDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                if (data["id"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "id");
                    return result;
                }
                string id = data["id"].ToObject<string>();

                if (string.IsNullOrEmpty(id.Trim()))
                {
                    result.success = false;
                    // The message has no placeholder, so id is not shown.
                    result.message = string.Format("请输入分店编码！", id);
                    return result;
                }


                List<BranchDTO> list = new List<BranchDTO>();
                list = rptQsv.QueryBranchById(id);
                if (list != null && list.Count > 0)
                {
                    if (list.Count > 1)
                    {
                        result.data = null;
                        result.count = list.Count;
                    }
                    else
                    {
                        result.data = list[0];
                        result.count = list.Count;
                    }
                }
                else
                {
                    // success is left unchanged for an unknown code; callers check count and
                    // message.
                    result.data = null;
                    result.count = 0;
                    result.message = string.Format("分店【{0}】不存在！", id);
                }

            }
            catch (Exception)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
            }
            return result;
        }


    }
}
