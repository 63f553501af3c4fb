/*
 * Serves an item-sales report through Web API endpoints that all take a posted JObject. Query
 * checks the paging fields, gets a summary row through GetReportSum, turns the posted fields into
 * a filter dictionary with CreateDic, and asks the report service for one page of rows. The other
 * endpoints back lookups for branches, operators, item classes and brands, and each one delegates
 * to the service held in rptQsv. Missing input comes back as success=false with a message naming
 * the field. Every endpoint except Export catches any exception and returns one fixed
 * configuration message in its place.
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
    /// <summary>
    /// Report controller bound to RptItemSaleQueryDTO rows; the base class supplies GetReportSum,
    /// CreateDic, base Export and the current operator, branch and area values passed to the
    /// service.
    /// </summary>
    public class RptItemSaleQueryController : BaseReportController<RptItemSaleQueryDTO>
    {
        /// <summary>
        /// Typed reference to the service handed to the base constructor, used to reach the lookup
        /// methods that BaseAS does not expose.
        /// </summary>
        protected RptItemSaleQueryAppService rptQsv;

        public RptItemSaleQueryController()
            : base(new RptItemSaleQueryAppService())
        {
            // Reads BaseAS back as the concrete service type; the lookups below fail if this cast
            // has not run, so rptQsv must be set here.
            this.rptQsv = (RptItemSaleQueryAppService)BaseAS;
        }

        /// <summary>
        /// Returns one page of report rows, with a footer summary row and the total taken from the
        /// summary rather than from the page.
        /// </summary>
        public override GridResponseDTO<RptItemSaleQueryDTO> Query(JObject data)
        {
            GridResponseDTO<RptItemSaleQueryDTO> result = new GridResponseDTO<RptItemSaleQueryDTO>();

            try
            {
                // The checks run in the order data, rows, page, gridFlag, and only the first
                // missing field is reported.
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
                // gridFlag must be present, but its value is not read in this method; the whole
                // data object goes on to GetReportSum and CreateDic.
                if (data["gridFlag"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "gridFlag");
                    return result;
                }
                // ToObject<int> throws on a value that cannot convert to int, and the catch below
                // turns that into the configuration message.
                int rows = data["rows"].ToObject<int>();
                int page = data["page"].ToObject<int>();
                string sort = data["sort"] != null ? data["sort"].ToObject<string>() : null;
                string order = data["order"] != null ? data["order"].ToObject<string>() : null;
                bool isAsc = true;
                // Descending order applies only when a sort column is given and order is exactly
                // "desc"; any other order value, or no sort column, keeps ascending.
                if (!string.IsNullOrEmpty(sort) && order == "desc")
                {
                    isAsc = false;
                }
                //合计
                ReportSumDTO<RptItemSaleQueryDTO> reportSumDTO = GetReportSum(data);
                // Stays null when there is no summary, and the service query then receives no
                // summary time.
                DateTime? sumDate = null;
                if (reportSumDTO != null)
                {
                    // The summary row goes into the footer, and total comes from the summary, so
                    // total counts all matching rows while rows holds only this page.
                    result.footer.Add(reportSumDTO.row);
                    result.total = reportSumDTO.total;
                    sumDate = reportSumDTO.time;
                }
                //条件转换
                Dictionary<string, JToken> dic = CreateDic(data);


                //计算所在行号
                int calRow = (page - 1) * rows + 1;
                // Inclusive 1-based row range: page 3 with rows 20 gives calRow 41 and toRow 60;
                // page 1 with rows 10 gives 1 to 10.
                int toRow = calRow + rows - 1;
                // Calls the generic base-service Query with the row range, sort, filters, the
                // caller's operator, branch, trade type and area context, and the summary time.
                List<RptItemSaleQueryDTO> list = ((BaseReportAppService<RptItemSaleQueryDTO>)rptQsv).Query(calRow, toRow, sort, isAsc, dic, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo, sumDate);
                // A null list leaves result.rows as created by the response constructor.
                if (list != null)
                {
                    result.rows = list;
                }
            }
            catch (Exception)
            {
                // Any failure in parsing, summary or query ends here, with the same fixed message
                // used by every lookup below.
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
            }
            return result;
        }

        /// <summary>
        /// 根据条件查询分店（弹出框）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public override GridResponseDTO<BranchDTO> QueryBranches([System.Web.Http.FromBody] JObject data)
        {
            // Lists branches matching the posted filters for a picker, sorted by id and returned
            // whole, with no paging applied.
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


                // Sorting happens here on id, not in the service; a null list from the service
                // makes OrderBy throw, and the catch reports the configuration message.
                list = list.OrderBy(t => t.id).ToList();

                totalCount = list.Count;
                if (list != null && list.Count > 0)
                {
                    result.rows.AddRange(list);

                }
                // total equals the number of rows returned, since the full list is sent in one
                // response.
                result.total = totalCount;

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
            // Marks the export request with IsQueryByProc=true before the base export runs;
            // JObject.Add throws if the request already has that property, and null data is not
            // checked here.
            data.Add(new JProperty("IsQueryByProc", true));
            return base.Export(data);
        }

        /// <summary>
        /// 根据编码查询分店
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public override QueryOneResponseDTO<BranchDTO> QueryBranchById([System.Web.Http.FromBody] JObject data)
        {

            // Looks up a branch by code: exactly one match fills data, several matches leave data
            // null with count set to the number found, and none gives count 0 with a not-found
            // message.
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

                // A code made only of spaces is rejected, but the untrimmed id is what gets sent
                // to the service.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    result.success = false;
                    // The format string has no placeholder, so the id argument does not appear in
                    // this message.
                    result.message = string.Format("请输入分店编码！", id);
                    return result;
                }


                List<BranchDTO> list = new List<BranchDTO>();
                list = rptQsv.QueryBranchById(id);
                if (list != null && list.Count > 0)
                {
                    // Several matches are reported through count alone, so the caller can tell an
                    // ambiguous code apart from a missing one.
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
                    // success is not set to false here; a not-found code is signalled by count 0
                    // and the message.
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

        /// <summary>
        /// 根据编码查询操作员
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public QueryOneResponseDTO<OperDTO> QueryOperById([System.Web.Http.FromBody] JObject data)
        {
            // Same single-match pattern as QueryBranchById, applied to operators; the not-found
            // message also covers operators that cannot be used.
            QueryOneResponseDTO<OperDTO> result = new QueryOneResponseDTO<OperDTO>();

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
                    result.message = string.Format("请输入人员编码！", id);
                    return result;
                }


                // An id with surrounding spaces is passed as is, because the trim is used only for
                // the emptiness test.
                List<OperDTO> list = rptQsv.QueryOperById(id);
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
                    result.data = null;
                    result.count = 0;
                    result.message = string.Format("操作员【{0}】不存在或已被停用！", id);
                }
            }
            catch (Exception)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
            }
            return result;
        }

        /// <summary>
        /// 查询人员
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public override GridResponseDTO<OperDTO> QueryOpers([System.Web.Http.FromBody] JObject data)
        {
            // Lists operators matching a free-text query; rows and page must be present, but their
            // values are not read and the whole list is returned.
            GridResponseDTO<OperDTO> result = new GridResponseDTO<OperDTO>();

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
                List<OperDTO> list = new List<OperDTO>();
                string query = string.Empty;
                if (data["query"] != null)
                {
                    // A missing, null or empty query becomes the empty string, so the service
                    // always receives a non-null string.
                    query = string.IsNullOrEmpty(data["query"].ToObject<string>()) ? "" : data["query"].ToObject<string>();
                }
                list = rptQsv.QueryOpers(query);
                if (list != null && list.Count > 0)
                {
                    result.rows.AddRange(list);
                    // total is set only when something matched; with no match, rows stays empty
                    // and total keeps its initial value.
                    result.total = list.Count;
                }

            }
            catch (Exception)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
            }
            return result;
        }


        /// <summary>
        /// 根据编码查询类别
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public QueryOneResponseDTO<ItemClassDTO> QueryClsnoById([System.Web.Http.FromBody] JObject data)
        {
            // Looks up an item class by code, with the same rules for one, several or no matches
            // as the other lookups by id.
            QueryOneResponseDTO<ItemClassDTO> result = new QueryOneResponseDTO<ItemClassDTO>();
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
                    result.message = string.Format("请输入类别编码！", id);
                    return result;
                }


                List<ItemClassDTO> list = rptQsv.QueryClsnoById(id);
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
                    result.data = null;
                    result.count = 0;
                    result.message = string.Format("类别【{0}】不存在！", id);
                }

            }
            catch (Exception)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
            }
            return result;
        }

        /// <summary>
        /// 查询父类别树
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public TreeResponseDTO<ItemClassDTO> QueryItemClsParents([System.Web.Http.FromBody] JObject data)
        {
            // Returns the child classes under pid as tree nodes for lazy loading; the nodes go
            // back together with the pid they belong to.
            TreeResponseDTO<ItemClassDTO> result = new TreeResponseDTO<ItemClassDTO>();

            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                if (data["pid"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "pid");
                    return result;
                }

                // pid must be present but may be empty, and the service decides what an empty pid
                // returns.
                string pid = data["pid"].ToObject<string>();

                List<ItemClassDTO> list = rptQsv.QueryItemClsParents(pid);

                result.pid = pid;

                if (list != null && list.Count > 0)
                {
                    // Each node uses the class id and name, starts in the "closed" state, and
                    // carries the full class object.
                    var rows = list.Select(a => TreeNode<ItemClassDTO>.NewNode(a.id, a.name, "closed", a)).ToList();
                    result.nodes.AddRange(rows);
                }

            }
            catch (Exception)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
            }
            return result;
        }


        /// <summary>
        /// 查询类别
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public override GridResponseDTO<ItemClassDTO> QueryClsno([System.Web.Http.FromBody] JObject data)
        {
            // Lists item classes for a picker; rows and page must be present, but the service
            // receives only the CreateDic filters and the full list is returned.
            GridResponseDTO<ItemClassDTO> result = new GridResponseDTO<ItemClassDTO>();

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
                List<ItemClassDTO> list = new List<ItemClassDTO>();

                string query = string.Empty;
                if (data["query"] != null)
                {
                    if (!string.IsNullOrEmpty(data["query"].ToObject<string>()))
                    {
                        query = data["query"].ToObject<string>();
                    }
                }
                //查询条件
                Dictionary<string, JToken> dic = CreateDic(data);

                // The filters reach the service through the dictionary built from the whole
                // request.
                list = rptQsv.QueryClsno(dic);

                if (list != null && list.Count > 0)
                {

                    result.rows.AddRange(list);
                    result.total = list.Count;
                }

            }
            catch (Exception)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
            }
            return result;
        }

        /// <summary>
        /// 根据编码查询品牌
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public QueryOneResponseDTO<ItemBrandDTO> QueryBrandById([System.Web.Http.FromBody] JObject data)
        {
            // Looks up a brand by code, with the same one, several or no match rules as the other
            // lookups by id.
            QueryOneResponseDTO<ItemBrandDTO> result = new QueryOneResponseDTO<ItemBrandDTO>();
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
                    result.message = string.Format("请输入品牌编码！", id);
                    return result;
                }


                List<ItemBrandDTO> list = rptQsv.QueryBrandById(id);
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
                    result.data = null;
                    result.count = 0;
                    result.message = string.Format("品牌【{0}】不存在！", id);
                }
            }
            catch (Exception)
            {
                result.success = false;
                result.message = "请在旧账薄--旧账薄配置 中完成配置再做查询";
            }
            return result;
        }

        /// <summary>
        /// 查询品牌
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public override GridResponseDTO<ItemBrandDTO> QueryBrand([System.Web.Http.FromBody] JObject data)
        {
            // Lists brands for a picker using the CreateDic filters; rows and page must be
            // present, and the full list comes back with total set to its count.
            GridResponseDTO<ItemBrandDTO> result = new GridResponseDTO<ItemBrandDTO>();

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
                List<ItemBrandDTO> list = new List<ItemBrandDTO>();

                //查询条件
                Dictionary<string, JToken> dic = CreateDic(data);

                list = rptQsv.QueryBrand(dic);


                if (list != null && list.Count > 0)
                {
                    result.rows.AddRange(list);
                    result.total = list.Count;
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
