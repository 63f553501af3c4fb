/*
 * Serves the old-ledger member sales detail report. Query checks the paging keys, adds the report
 * summary as footer and total, then fetches one page of rows from RptVipSaleQueryAppService by a
 * 1-based row range, passing the summary's time along. Export marks the request to be run by
 * procedure, and QueryBranches and QueryBranchById look up branches. Each action returns a
 * response object instead of throwing: missing input gives a Message.ArgNull failure, and any
 * exception gives a fixed message asking the user to complete the old-ledger configuration.
 */
namespace JalviNo.CalteNo.WebApi.SQS
{
    using Newtonsoft.Json.Linq;
    using JalviNo.CalteNo.Application.Core;
    using JalviNo.CalteNo.Application.SQS;
    using JalviNo.CalteNo.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Http;

    /// <summary>
    /// (旧账本)会员销售统计明细
    /// </summary>
    public class RptVipSaleQueryController : BaseReportController<RptVipSaleQueryDTO>
    {
        protected RptVipSaleQueryAppService rptQsv;

        /// <summary>
        /// 构造函数
        /// </summary>
        public RptVipSaleQueryController() : base(new RptVipSaleQueryAppService())
        {
            // The cast expects BaseAS to hold the RptVipSaleQueryAppService created in the
            // base-constructor call; any other type would throw InvalidCastException here.
            rptQsv = (RptVipSaleQueryAppService)BaseAS;
        }

        /// <summary>
        /// 报表查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override GridResponseDTO<RptVipSaleQueryDTO> Query(JObject data)
        {
            GridResponseDTO<RptVipSaleQueryDTO> result = new GridResponseDTO<RptVipSaleQueryDTO>();

            try
            {
                #region 参数验证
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

                int rows = data["rows"].ToObject<int>();
                int page = data["page"].ToObject<int>();
                string sort = data["sort"] != null ? data["sort"].ToObject<string>() : null;
                string order = data["order"] != null ? data["order"].ToObject<string>() : null;

                // Ascending unless a non-empty sort column is given and order is exactly "desc",
                // compared case-sensitively.
                var flag = true;
                if (!string.IsNullOrEmpty(sort) && order == "desc") flag = false;

                #region 获取报表汇总信息

                // Fetched first because its time is passed to the row query as operTime; a null
                // summary leaves the footer empty and total and operTime null.
                ReportSumDTO<RptVipSaleQueryDTO> reportSum = GetReportSum(data);
                DateTime? operTime = null;
                if (reportSum != null)
                {
                    result.footer.Add(reportSum.row);
                    result.total = reportSum.total;
                    operTime = reportSum.time;
                }

                #endregion

                Dictionary<string, JToken> dicData = CreateDic(data);
                // Row range is 1-based and inclusive: page 2 with 50 rows gives top = 51 and
                // bottom = 100.
                int top = (page - 1) * rows + 1;
                int bottom = top + rows - 1;

                List<RptVipSaleQueryDTO> dts = rptQsv.Query(top, bottom, sort, flag, dicData, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo, operTime);
                // A null result keeps the empty rows list from the constructor.
                if (dts != null)
                {
                    result.rows = dts;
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
        /// 导出查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override ExportResponseDTO Export(JObject data)
        {
            // JObject.Add throws ArgumentException if the request already contains IsQueryByProc.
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

                Dictionary<string, JToken> dicData = CreateDic(data);
                int totalCnt = 0;

                List<BranchDTO> dts = new List<BranchDTO>();
                //获取分店列
                dts = rptQsv.QueryBranches(dicData);

                // Sorted by id before counting; total is then set even when no branch matches,
                // giving 0.
                dts = dts.OrderBy(t => t.id).ToList();

                //获取记录数
                totalCnt = dts.Count();

                if (dts != null && dts.Count > 0)
                {
                    result.rows.AddRange(dts);
                }

                result.total = totalCnt;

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
        /// 根据分店id查询分店
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public override QueryOneResponseDTO<BranchDTO> QueryBranchById([FromBody]JObject data)
        {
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

                // A space-only id is rejected with a prompt to enter a branch code.
                if (id.Trim().Equals(string.Empty))
                {
                    result.success = false;
                    result.message = "请输入分店编码！";
                    return result;
                }
                #endregion

                var dts = new List<BranchDTO>();

                dts = rptQsv.QueryBranchById(id);

                // One match fills data; several leave data null with their count; none gives count
                // 0 and a not-found message without setting success to false.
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
    }
}
