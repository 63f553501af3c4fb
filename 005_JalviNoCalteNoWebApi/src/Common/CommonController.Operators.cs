/*
 * Exposes HTTP POST endpoints on the partial CommonController that look up operators, lottery
 * records, item serial numbers, promotion types, promotion ranges and salesmen from a JSON body.
 * Each endpoint reads and validates fields from the JObject, calls the matching ComAS query, and
 * wraps the result in a response DTO. Single-record lookups set data only when exactly one row
 * matches, and otherwise report just the count. Grid queries pass page and rows through, or drop
 * paging when loadAll is set. Any exception is caught and returned as success false with the
 * exception text as the message, so callers always receive a response object rather than an HTTP
 * error.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Infrastructure;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web.Http;
using System.Net.Http;

namespace JalviNo.CalteNo.WebApi.Common
{
    public partial class CommonController : BaseController
    {
        /// <summary>
        /// Looks up an operator by code. Because data is filled only on an exact single match, a
        /// caller can tell "ambiguous" (data null, count above one) apart from "missing" (data
        /// null, count zero, message set).
        /// </summary>
        [HttpPost]
        public QueryOneResponseDTO<OperDTO> QueryOperById([FromBody]JObject data)
        {
            var rs = new QueryOneResponseDTO<OperDTO>();
            try
            {
                // JObject's indexer returns C# null only for an absent key, so these two checks
                // cover a missing body and a missing id field but not a JSON null value.
                if (data == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "data");
                    return rs;
                }
                if (data["id"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "id");
                    return rs;
                }
                // If id was sent as JSON null, ToObject gives a null string and the Trim call
                // below throws; the catch block then returns that exception's message with success
                // false.
                var id = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    rs.success = false;
                    rs.message = string.Format("请输入人员编码！", id);
                    return rs;
                }
                // operType is optional and defaults to an empty string, so the same ComAS call
                // serves both filtered and unfiltered lookups.
                string operType = data["operType"] != null ? data["operType"].ToObject<string>() : "";
                var list = ComAS.QueryOperById(id, operType);
                if (list != null && list.Count > 0)
                {
                    // With several matches, no row is chosen. For example, two hits yield data
                    // null and count 2 with no message, leaving the caller to narrow the code.
                    if (list.Count > 1)
                    {
                        rs.data = null;
                        rs.count = list.Count;
                    }
                    else
                    {
                        rs.data = list[0];
                        rs.count = list.Count;
                    }
                }
                else
                {
                    // Only the empty result sets a message; the multi-match branch above leaves
                    // message untouched.
                    rs.data = null;
                    rs.count = 0;
                    rs.message = string.Format("操作员【{0}】不存在或已被停用！", id);
                }
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }

        /// <summary>
        /// Returns a page of operators for a grid. The branch of the current user decides which
        /// ComAS overload runs and whether status and trade type take part in the filter.
        /// </summary>
        [HttpPost]
        public GridResponseDTO<OperDTO> QueryOpers([FromBody]JObject data)
        {
            var rs = new GridResponseDTO<OperDTO>();
            try
            {
                if (data == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "data");
                    return rs;
                }
                // rows and page are required even when loadAll is true, because these checks run
                // before loadAll is read.
                if (data["rows"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "rows");
                    return rs;
                }
                if (data["page"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "page");
                    return rs;
                }
                // ToObject<int?> turns a JSON null into a null int, so a client may send "rows":
                // null and still pass the presence check above.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                // loadAll replaces both paging values with null before the query, so the backend
                // receives no page or row limit from this request.
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                string operType = data["operType"] == null ? "" : data["operType"].ToObject<string>();
                string status = data["status"] == null ? "" : data["status"].ToObject<string>();
                // CurrentBranchNo comes from BaseController, so the branch filter is set from the
                // caller's context and cannot be supplied in the request body.
                string branchNo = CurrentBranchNo;
                int total = 0;
                var list = new List<OperDTO>();
                // A real branch (non-blank and not "0000") always uses the branch overload, which
                // also receives status and CurrentBranchTradeType whatever status holds.
                if (!string.IsNullOrWhiteSpace(branchNo) && !branchNo.Equals("0000"))
                {
                    list = ComAS.QueryOpers(query, operType, status, page, rows, branchNo,CurrentBranchTradeType, out total);
                }
                else
                    if (status == null || String.IsNullOrEmpty(status))
                {
                    list = ComAS.QueryOpers(query, operType, page, rows, out total);
                }
                else if (status == "all")
                {
                    list = ComAS.QueryOpers(query, operType, status, page, rows, out total);
                }
                // When everything was loaded, total is taken from the returned rows, replacing
                // whatever the backend wrote to its out parameter. For example, 37 rows give total
                // 37.
                if (loadAll)
                {
                    total = list.Count;
                }
                if (list != null && list.Count > 0)
                {
                    rs.rows.AddRange(list);
                }
                // total is kept separate from rows so a paged grid can show the full match count
                // while holding one page. For example, page 2 of 10 rows may hold 10 rows with
                // total 57.
                rs.total = total;
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }

        /// <summary>
        /// Resolves a lottery record from a free-text query. It reuses the same ComAS.QueryLottery
        /// call as the grid endpoint below and keeps only the single-match result.
        /// </summary>
        [HttpPost]
        public QueryOneResponseDTO<LotteryDTO> QueryLotteryById([FromBody]JObject data)
        {
            var rs = new QueryOneResponseDTO<LotteryDTO>();
            try
            {
                if (data == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "data");
                    return rs;
                }
                // Here the required key is query, not id, and an empty string passes through to
                // ComAS without a trim check.
                if (data["query"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "query");
                    return rs;
                }
                var query = data["query"].ToObject<string>(); //查询内容
                var list = ComAS.QueryLottery(query);
                if (list != null && list.Count > 0)
                {
                    if (list.Count > 1)
                    {
                        rs.data = null;
                        rs.count = list.Count;
                    }
                    else
                    {
                        rs.data = list[0];
                        rs.count = list.Count;
                    }
                }
                else
                {
                    rs.data = null;
                    rs.count = 0;
                }
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }

        /// <summary>
        /// Lists lottery records without paging. Any rows or page fields in the body are ignored,
        /// and total always equals the number of rows returned.
        /// </summary>
        [HttpPost]
        public GridResponseDTO<LotteryDTO> QueryLottery([FromBody]JObject data)
        {

            var rs = new GridResponseDTO<LotteryDTO>();
            try
            {
                if (data == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "data");
                    return rs;
                }
                // A missing query becomes an empty string, which is passed on as is to
                // ComAS.QueryLottery.
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                int total = 0;
                var list = new List<LotteryDTO>();
                list = ComAS.QueryLottery(query);
                // There is no out total here, so the row count is the total.
                total = list.Count;
                if (list != null && list.Count > 0)
                {
                    rs.rows.AddRange(list);
                }
                rs.total = total;
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }

        /// <summary>
        /// Works the same way as QueryOpers but routes to ComAS.QuerySheetOpers, and every overload
        /// also receives sheetType, which defaults to an empty string when absent.
        /// </summary>
        [HttpPost]
        public GridResponseDTO<OperDTO> QuerySheetOpers([FromBody]JObject data)
        {
            var rs = new GridResponseDTO<OperDTO>();
            try
            {
                if (data == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "data");
                    return rs;
                }
                if (data["rows"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "rows");
                    return rs;
                }
                if (data["page"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "page");
                    return rs;
                }
                // Paging is read after the rows and page presence checks and is cleared below when
                // loadAll is set, exactly as in QueryOpers.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                string operType = data["operType"] == null ? "" : data["operType"].ToObject<string>();
                string status = data["status"] == null ? "" : data["status"].ToObject<string>();
                // sheetType is passed to all three overloads, so it filters in both the branch
                // path and the head-office path.
                string sheetType = data["sheetType"] == null ? "" : data["sheetType"].ToObject<string>();
                string branchNo = CurrentBranchNo;
                int total = 0;
                var list = new List<OperDTO>();
                // The same branch rule as QueryOpers applies: a non-blank branch other than "0000"
                // uses the overload that also takes CurrentBranchTradeType.
                if (!String.IsNullOrWhiteSpace(branchNo) && !branchNo.Equals("0000"))
                {
                    list = ComAS.QuerySheetOpers(query, operType, status, page, rows, branchNo, CurrentBranchTradeType, sheetType, out total);
                }
                else
                    if (status == null || String.IsNullOrEmpty(status))
                {
                    list = ComAS.QuerySheetOpers(query, operType, page, rows, sheetType, out total);
                }
                else if (status == "all")
                {
                    list = ComAS.QuerySheetOpers(query, operType, status, page, rows, sheetType, out total);
                }
                // With loadAll, the returned row count becomes the total, as in the other grid
                // endpoints.
                if (loadAll)
                {
                    total = list.Count;
                }
                if (list != null && list.Count > 0)
                {
                    rs.rows.AddRange(list);
                }
                rs.total = total;
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }

        /// <summary>
        /// Returns every matching operator as a flat list. The result goes in rs.data rather than
        /// in rows and total, which suits callers that need no paging.
        /// </summary>
        [HttpPost]
        public QueryListResponseDTO<OperDTO> MQueryOpers([FromBody]JObject data)
        {
            var rs = new QueryListResponseDTO<OperDTO>();
            try
            {
                // A missing body is not an error here; an empty JObject is used instead, so query,
                // operType and status all fall back to empty strings.
                if (data == null)
                {
                    data = new JObject();
                }
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                string operType = data["operType"] == null ? "" : data["operType"].ToObject<string>();
                string status = data["status"] == null ? "" : data["status"].ToObject<string>();
                string branchNo = CurrentBranchNo;
                int total = 0;
                var list = new List<OperDTO>();
                // This always calls the overload that takes status and passes null for page and
                // rows. The current branch does not change which overload runs.
                list = ComAS.QueryOpers(query, operType, status, null, null, out total);
                total = list.Count;
                if (list != null && list.Count > 0)
                {
                    rs.data.AddRange(list);
                }
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }

        /// <summary>
        /// Looks up an item serial number. It follows the same single-match rule as QueryOperById:
        /// data only for exactly one hit, count otherwise, and a message only when nothing is
        /// found.
        /// </summary>
        [HttpPost]
        public QueryOneResponseDTO<ItemSnDTO> QueryItemSnById([FromBody]JObject data)
        {
            var rs = new QueryOneResponseDTO<ItemSnDTO>();
            try
            {
                if (data == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "data");
                    return rs;
                }
                if (data["id"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "id");
                    return rs;
                }
                // A JSON null id reaches Trim as a null string and ends in the catch block, as in
                // the other by-id lookups.
                var id = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    rs.success = false;
                    rs.message = string.Format("请输入序列号！", id);
                    return rs;
                }
                // There is no type filter for serial numbers, so the trimmed check above is the
                // only validation before the query.
                var list = ComAS.QueryItemSnById(id);
                if (list != null && list.Count > 0)
                {
                    if (list.Count > 1)
                    {
                        rs.data = null;
                        rs.count = list.Count;
                    }
                    else
                    {
                        rs.data = list[0];
                        rs.count = list.Count;
                    }
                }
                else
                {
                    rs.data = null;
                    rs.count = 0;
                    rs.message = string.Format("序列号【{0}】不存在！", id);
                }
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }

        /// <summary>
        /// Pages through item serial numbers, filtered only by query text. It does not depend on
        /// the branch or on status.
        /// </summary>
        [HttpPost]
        public GridResponseDTO<ItemSnDTO> QueryItemSns([FromBody]JObject data)
        {
            var rs = new GridResponseDTO<ItemSnDTO>();
            try
            {
                if (data == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "data");
                    return rs;
                }
                if (data["rows"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "rows");
                    return rs;
                }
                if (data["page"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "page");
                    return rs;
                }
                // Paging values are read after their presence checks and cleared when loadAll is
                // true, so ComAS.QueryItemSns receives nulls for a full load.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                int total = 0;
                var list = new List<ItemSnDTO>();
                list = ComAS.QueryItemSns(query, page, rows, out total);
                // For a full load, the backend's out total is replaced by the number of rows
                // actually returned.
                if (loadAll)
                {
                    total = list.Count;
                }
                if (list != null && list.Count > 0)
                {
                    rs.rows.AddRange(list);
                }
                rs.total = total;
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }

        /// <summary>
        /// Resolves a promotion type by code, using the same validation and single-match rule as
        /// the other by-id endpoints.
        /// </summary>
        [HttpPost]
        public QueryOneResponseDTO<PromotionTypeDTO> QueryPromotionTypeById([FromBody]JObject data)
        {
            var rs = new QueryOneResponseDTO<PromotionTypeDTO>();
            try
            {
                if (data == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "data");
                    return rs;
                }
                if (data["id"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "id");
                    return rs;
                }
                var id = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    rs.success = false;
                    rs.message = string.Format("请输入促销编码！", id);
                    return rs;
                }
                // A result with more than one row sets count without data; an empty result sets
                // the not-found message that includes the code.
                var list = ComAS.QueryPromotionTypeById(id);
                if (list != null && list.Count > 0)
                {
                    if (list.Count > 1)
                    {
                        rs.data = null;
                        rs.count = list.Count;
                    }
                    else
                    {
                        rs.data = list[0];
                        rs.count = list.Count;
                    }
                }
                else
                {
                    rs.data = null;
                    rs.count = 0;
                    rs.message = string.Format("促销【{0}】不存在！", id);
                }
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }

        /// <summary>
        /// Pages through promotion types. The locals are declared outside the try block, but they
        /// are only read inside it, so the flow matches the other grid endpoints.
        /// </summary>
        [HttpPost]
        public GridResponseDTO<PromotionTypeDTO> QueryPromotionTypes([FromBody]JObject data)
        {
            var rs = new GridResponseDTO<PromotionTypeDTO>();
            int? rows, page;
            bool loadAll;
            string query;
            int total = 0;
            try
            {
                if (data == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "data");
                    return rs;
                }
                if (data["rows"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "rows");
                    return rs;
                }
                if (data["page"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "page");
                    return rs;
                }
                rows = data["rows"].ToObject<int?>();
                page = data["page"].ToObject<int?>();
                // A loadAll key that is present but cannot convert to bool makes ToObject throw,
                // and the catch block returns that message.
                loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                query = data["query"] == null ? "" : data["query"].ToObject<string>();
                // total is filled by ComAS through the out parameter and is kept unless loadAll
                // replaces it below.
                var list = ComAS.QueryPromotionTypes(query, page, rows, out total);
                if (loadAll)
                {
                    total = list.Count;
                }
                if (list != null && list.Count > 0)
                {
                    rs.rows.AddRange(list);
                }
                rs.total = total;
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }

        /// <summary>
        /// Resolves a promotion range by code. It returns a PromotionTypeDTO, the same DTO type the
        /// promotion type endpoints use.
        /// </summary>
        [HttpPost]
        public QueryOneResponseDTO<PromotionTypeDTO> QueryPromotionRangeById([FromBody]JObject data)
        {
            var rs = new QueryOneResponseDTO<PromotionTypeDTO>();
            try
            {
                if (data == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "data");
                    return rs;
                }
                if (data["id"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "id");
                    return rs;
                }
                var id = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    rs.success = false;
                    rs.message = string.Format("请输入促销范围编码！", id);
                    return rs;
                }
                // The lookup goes through ComAS.QueryPromotionRangeById, and its result follows
                // the same count and data rules as the other single lookups.
                var list = ComAS.QueryPromotionRangeById(id);
                if (list != null && list.Count > 0)
                {
                    if (list.Count > 1)
                    {
                        rs.data = null;
                        rs.count = list.Count;
                    }
                    else
                    {
                        rs.data = list[0];
                        rs.count = list.Count;
                    }
                }
                else
                {
                    rs.data = null;
                    rs.count = 0;
                    rs.message = string.Format("促销范围【{0}】不存在！", id);
                }
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }

        /// <summary>
        /// Pages through promotion ranges with the same required rows and page fields and the same
        /// loadAll handling as QueryPromotionTypes.
        /// </summary>
        [HttpPost]
        public GridResponseDTO<PromotionTypeDTO> QueryPromotionRanges([FromBody]JObject data)
        {
            var rs = new GridResponseDTO<PromotionTypeDTO>();
            int? rows, page;
            bool loadAll;
            string query;
            int total = 0;
            try
            {
                if (data == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "data");
                    return rs;
                }
                if (data["rows"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "rows");
                    return rs;
                }
                if (data["page"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "page");
                    return rs;
                }
                rows = data["rows"].ToObject<int?>();
                page = data["page"].ToObject<int?>();
                loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                query = data["query"] == null ? "" : data["query"].ToObject<string>();
                // The query text is the only filter; branch and status play no part in this call.
                var list = ComAS.QueryPromotionRanges(query, page, rows, out total);
                if (loadAll)
                {
                    total = list.Count;
                }
                if (list != null && list.Count > 0)
                {
                    rs.rows.AddRange(list);
                }
                rs.total = total;
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }

        /// <summary>
        /// Looks up a salesman by code, then narrows the rows in memory by branch before applying
        /// the single-match rule, so the filters decide whether a unique record remains.
        /// </summary>
        [HttpPost]
        public QueryOneResponseDTO<SaleManDTO> QuerySaleManById([FromBody]JObject data)
        {
            var rs = new QueryOneResponseDTO<SaleManDTO>();
            try
            {

                if (data == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "data");
                    return rs;
                }
                if (data["id"] == null)
                {
                    rs.success = false;
                    rs.message = string.Format(Message.ArgNull, "id");
                    return rs;
                }
                var id = data["id"].ToObject<string>();
                // exceptAll is true only when the key is present and converts to true; a missing
                // key means no exclusion.
                var exceptAll = data["exceptAll"] != null && data["exceptAll"].ToObject<bool>();
                // Both branch options are trimmed, so a value made only of spaces becomes empty
                // and that filter is skipped.
                string branch_no = data["branch_no"] == null ? "" : data["branch_no"].ToObject<string>().Trim();
                string branch_no_with_all = data["branch_no_with_all"] == null ? "" : data["branch_no_with_all"].ToObject<string>().Trim();
                // The id check runs after the optional fields are read, so a bad branch_no value
                // can throw before the empty-id message is reached.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    rs.success = false;
                    rs.message = string.Format("请输入营业员编码！", id);
                    return rs;
                }
                var list = ComAS.QuerySaleManById(id);
                if (exceptAll)
                {
                    // Rows whose branch_no is "ALL" are dropped. The string comparison is
                    // case-sensitive, so "all" would survive.
                    list = list.Where(t => t.branch_no != "ALL").ToList();//过滤所有门店的
                }
                // The filters chain in order, each one working on the previous result. For
                // example, exceptAll true with branch_no "B01" first removes "ALL" rows, then
                // keeps only "B01".
                if (!string.IsNullOrEmpty(branch_no))
                {
                    list = list.Where(t => t.branch_no.Equals(branch_no)).ToList();
                }
                if (!string.IsNullOrEmpty(branch_no_with_all))
                {
                    // Keeps the named branch plus rows shared across all branches. For example,
                    // rows for ALL, B01 and B02 with branch_no_with_all "B01" leave ALL and B01,
                    // so count is 2 and data is null.
                    list = list.Where(t => t.branch_no.Equals(branch_no_with_all) || t.branch_no.Equals("ALL")).ToList();
                }
                // The single-match rule applies to the filtered list, so filtering can turn an
                // ambiguous code into a unique one.
                if (list != null && list.Count > 0)
                {
                    if (list.Count > 1)
                    {
                        rs.data = null;
                        rs.count = list.Count;
                    }
                    else
                    {
                        rs.data = list[0];
                        rs.count = list.Count;
                    }
                }
                else
                {
                    // The not-found message is also returned when rows existed but every one was
                    // removed by the branch filters.
                    rs.data = null;
                    rs.count = 0;
                    rs.message = string.Format("营业员【{0}】不存在或已被禁用！", id);
                }
                return rs;
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.message = ex.Message;
                return rs;
            }
        }
    }
}
