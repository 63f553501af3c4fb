/*
 * Serves the old-ledger cashier payment-flow detail report over HTTP. Each action checks the
 * incoming JSON, passes the values to the report service held in rptQsv, and wraps the result in a
 * grid or single-item response. Query joins a summary from GetReportSum (footer row, total count
 * and a time value) with one page of rows fetched by a row range. Export marks the request to be
 * run by procedure before handing it to the base export. The lookup actions for branches,
 * operators and payment ways share one pattern: a missing input gives a failure built from
 * Message.ArgNull, and any exception becomes a failure with a fixed message asking the user to
 * complete the old-ledger configuration.
 */
namespace JalviNo.CalteNo.WebApi.SQS
{
    using Newtonsoft.Json.Linq;
    using JalviNo.CalteNo.Application.Common;
    using JalviNo.CalteNo.Application.Core;
    using JalviNo.CalteNo.Application.SQS;
    using JalviNo.CalteNo.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Http;

    /// <summary>
    /// (旧账本)收银统计明细
    /// </summary>
    public class RptPayFlowQueryController : BaseReportController<RptPayFlowQueryDTO>
    {
        /// <summary>
        /// Holds the service given to the base constructor under its concrete type, so the
        /// report-specific Query overload and the lookup methods can be called without casting each
        /// time.
        /// </summary>
        protected RptPayFlowQueryAppService rptQsv;

        /// <summary>
        /// 构造函数
        /// </summary>
        public RptPayFlowQueryController() : base(new RptPayFlowQueryAppService())
        {
            // The cast expects BaseAS to hold the RptPayFlowQueryAppService created in the
            // base-constructor call; any other type would make this line throw
            // InvalidCastException.
            rptQsv = (RptPayFlowQueryAppService)BaseAS;
        }

        /// <summary>
        /// 报表查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override GridResponseDTO<RptPayFlowQueryDTO> Query(JObject data)
        {
            // Created before validation so every early return and the catch block hand back the
            // same object; its constructor already supplies empty rows and footer lists, so a
            // response without data still carries empty lists rather than null.
            GridResponseDTO<RptPayFlowQueryDTO> result = new GridResponseDTO<RptPayFlowQueryDTO>();

            try
            {
                #region 参数验证
                // Required keys are checked in the order data, rows, page, gridFlag; the first one
                // missing ends the call with success false and a message built from
                // Message.ArgNull and that key's name. gridFlag must be present here because the
                // whole request is later handed to GetReportSum.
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
                if (data["gridFlag"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "gridFlag");
                    return result;
                }
                #endregion

                // ToObject<int> throws on a value that is not a number; that exception ends up in
                // the catch block and yields the configuration message, not a validation message.
                int rows = data["rows"].ToObject<int>();
                int page = data["page"].ToObject<int>();
                string sort = data["sort"] != null ? data["sort"].ToObject<string>() : null;
                string order = data["order"] != null ? data["order"].ToObject<string>() : null;

                // flag is the ascending switch passed to the service. It stays true unless a
                // non-empty sort column is given and order is exactly "desc"; the comparison is
                // case-sensitive, so "DESC" still yields true, and "desc" without a sort column is
                // ignored.
                var flag = true;
                if (!string.IsNullOrEmpty(sort) && order == "desc") flag = false;

                #region 获取报表汇总信息

                // The summary is fetched before the rows because its time value is handed to the
                // row query as operTime. When GetReportSum returns null, the footer stays empty,
                // total stays null and operTime stays null.
                ReportSumDTO<RptPayFlowQueryDTO> reportSum = GetReportSum(data);
                DateTime? operTime = null;
                if (reportSum != null)
                {
                    result.footer.Add(reportSum.row);
                    result.total = reportSum.total;
                    operTime = reportSum.time;
                }

                #endregion

                // CreateDic turns the request into a key-to-token dictionary that the service uses
                // as its filter set.
                Dictionary<string, JToken> dicData = CreateDic(data);
                // top and bottom form a 1-based inclusive row range: page 3 with 20 rows gives top
                // = (3-1)*20+1 = 41 and bottom = 41+20-1 = 60, while page 1 gives rows 1 to 20.
                int top = (page - 1) * rows + 1;
                int bottom = top + rows - 1;

                // Besides the range, sort column and direction, the service receives the current
                // operator, branch, branch trade type, area-login state and area number, so the
                // rows returned depend on who is logged in.
                List<RptPayFlowQueryDTO> dts = rptQsv.Query(top, bottom, sort, flag, dicData, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo, operTime);
                // A null result leaves rows as the empty list from the constructor.
                if (dts != null)
                {
                    result.rows = dts;
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any exception, whether from parsing or from the service, ends here with success
                // false and the fixed old-ledger configuration message.
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
                return result;
            }
        }

        /// <summary>
        /// 导出查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override ExportResponseDTO Export(JObject data)
        {
            // Adds IsQueryByProc = true to the request before the base export runs; JObject.Add
            // throws ArgumentException if the request already has a property of that name.
            data.Add(new JProperty("IsQueryByProc", true));

            return base.Export(data);
        }

        /// <summary>
        /// 获取分店
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public override GridResponseDTO<BranchDTO> QueryBranches([FromBody]JObject data)
        {
            // Returns every branch that matches the request filters in one grid, with total set to
            // how many there are.
            var result = new GridResponseDTO<BranchDTO>();

            try
            {
                #region 参数验证
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }

                #endregion

                // The whole request goes to the service as the filter dictionary; no paging keys
                // are required for this action.
                Dictionary<string, JToken> dicData = CreateDic(data);
                int totalCnt = 0;

                List<BranchDTO> dts = new List<BranchDTO>();
                //获取分店列
                dts = rptQsv.QueryBranches(dicData);

                // Branches are sorted by id before counting, so the grid lists them in id order.
                dts = dts.OrderBy(t => t.id).ToList();

                //获取记录数
                totalCnt = dts.Count();

                if (dts != null && dts.Count > 0)
                {
                    result.rows.AddRange(dts);
                }

                // total is set on every successful path, so an empty match gives total 0 and empty
                // rows.
                result.total = totalCnt;

                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                // Service or sorting exceptions give the same fixed configuration message as
                // Query.
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
                return result;
            }

        }

        /// <summary>
        /// 根据分店id查询分店
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public override QueryOneResponseDTO<BranchDTO> QueryBranchById([FromBody]JObject data)
        {
            // Looks up one branch by the code in id and reports both the match and how many rows
            // matched.
            var result = new QueryOneResponseDTO<BranchDTO>();

            try
            {
                #region 参数验证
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

                // An id made only of spaces is rejected with a prompt to enter a branch code,
                // before any lookup is made.
                if (id.Trim().Equals(string.Empty))
                {
                    result.success = false;
                    result.message = "请输入分店编码！";
                    return result;
                }
                #endregion

                var dts = new List<BranchDTO>();

                dts = rptQsv.QueryBranchById(id);

                // Outcome by match count: one match puts that branch in data with count 1; several
                // leave data null but report the count, so the caller can tell the code was not
                // unique; none leaves data null, count 0 and a message saying the branch does not
                // exist, without setting success to false.
                if (dts != null && dts.Count > 0)
                {
                    if (dts.Count > 1)
                    {
                        result.data = null;
                        result.count = dts.Count;
                    }
                    else
                    {
                        result.data = dts[0];
                        result.count = dts.Count;
                    }
                }
                else
                {
                    result.data = null;
                    result.count = 0;
                    result.message = string.Format("分店【{0}】不存在！", id);
                }
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
                return result;
            }
        }

        /// <summary>
        /// (暂用)根据操作员id查询操作员
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<OperDTO> QueryOperById([FromBody]JObject data)
        {
            // Looks up one operator by code, following the same one-match, many-matches and
            // no-match rules as QueryBranchById.
            var result = new QueryOneResponseDTO<OperDTO>();

            try
            {
                #region 参数验证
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

                // A blank or space-only id is rejected with a prompt to enter a staff code.
                if (id.Trim().Equals(string.Empty))
                {
                    result.success = false;
                    result.message = "请输入人员编码！";
                    return result;
                }
                #endregion

                var dts = rptQsv.QueryOperById(id);

                // A single match fills data; several matches leave data null with the count; no
                // match sets count 0 and a message saying the operator does not exist or is
                // disabled.
                if (dts != null && dts.Count > 0)
                {
                    if (dts.Count > 1)
                    {
                        result.data = null;
                        result.count = dts.Count;
                    }
                    else
                    {
                        result.data = dts[0];
                        result.count = dts.Count;
                    }
                }
                else
                {
                    result.data = null;
                    result.count = 0;
                    result.message = string.Format("操作员【{0}】不存在或已被停用！", id);
                }
                return result;
            }
            catch (Exception ex)
            {

                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
                return result;
            }
        }

        /// <summary>
        /// (暂用)根据输入条件查询操作员列表
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public override GridResponseDTO<OperDTO> QueryOpers([FromBody]JObject data)
        {
            // Lists operators whose details fit the optional query text; rows and page must be
            // present in the request or the call fails.
            var result = new GridResponseDTO<OperDTO>();

            try
            {
                #region 参数验证
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }


                //是否分页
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

                #endregion


                var dts = new List<OperDTO>();
                string query = string.Empty;

                // A missing, null or empty query becomes "", so the service always receives a
                // non-null string.
                if (data["query"] != null)
                {
                    query = string.IsNullOrEmpty(data["query"].ToObject<string>()) ? "" : data["query"].ToObject<string>();
                }

                //获取操作员列
                dts = rptQsv.QueryOpers(query);

                // When nothing matches, rows stays empty and total stays null rather than 0.
                if (dts != null && dts.Count > 0)
                {
                    result.rows.AddRange(dts);
                    result.total = dts.Count;
                }

                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
                return result;
            }
        }

        /// <summary>
        /// 根据付款方式编码查询单个付款方式
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<PayWayDTO> QueryPayWayById([FromBody]JObject data)
        {
            // Looks up one payment way by code, using the same match-count rules as the branch and
            // operator lookups.
            var result = new QueryOneResponseDTO<PayWayDTO>();
            try
            {
                #region 参数验证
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

                // A space-only id is rejected with a prompt to enter a payment way code.
                if (id.Trim().Equals(string.Empty))
                {
                    result.success = false;
                    result.message = "请输入付款方式编码！";
                    return result;
                }
                #endregion

                var dts = rptQsv.QueryPayWayById(id);

                // One match fills data with count 1; several leave data null with their count;
                // none gives count 0 and a message saying the payment way does not exist.
                if (dts != null && dts.Count > 0)
                {
                    if (dts.Count > 1)
                    {
                        result.data = null;
                        result.count = dts.Count;
                    }
                    else
                    {
                        result.data = dts[0];
                        result.count = dts.Count;
                    }
                }
                else
                {
                    result.data = null;
                    result.count = 0;
                    result.message = string.Format("付款方式【{0}】不存在！", id);
                }
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
                return result;
            }
        }

        /// <summary>
        /// 根据输入条件查询付款方式列表
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<PayWayDTO> QueryPayWay([FromBody]JObject data)
        {
            // Lists payment ways matching the optional query text; rows and page must be present
            // or the call fails.
            var result = new GridResponseDTO<PayWayDTO>();

            try
            {
                #region 参数验证
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }


                //是否分页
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

                #endregion

                string query = "";

                // A missing or empty query becomes "", so the service gets a non-null string.
                if (data["query"] != null)
                {
                    query = string.IsNullOrEmpty(data["query"].ToObject<string>()) ? "" : data["query"].ToObject<string>();
                }

                //获取付款方式
                var dts = rptQsv.QueryPayWay(query);

                // With no matches, rows stays empty and total stays null.
                if (dts != null && dts.Count > 0)
                {
                    result.rows.AddRange(dts);
                    result.total = dts.Count;
                }

                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
                return result;
            }
        }
    }
}
