/*
 * Exposes the common POST lookup endpoints as one part of CommonController, each taking a raw JSON
 * object body. Each endpoint checks the body and its required fields, turns rows, page and the
 * optional loadAll flag into nullable paging values, and calls an application service, mostly the
 * shared ComAS. The result is wrapped in a response DTO: a grid (rows plus total), a single record
 * (data plus count), a tree (pid plus nodes) or a plain list (data). Caller context such as the
 * operator, branch, area and trade type comes from base-controller properties and Gvar, not from
 * the request body. Exceptions raised inside each try block come back as success false with the
 * exception text as message, not as an HTTP error.
 */
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Application.Vip;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.PublicComponent.GlobalContext;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace JalviNo.CalteNo.WebApi.Common
{
    public partial class CommonController : BaseController
    {
        /// <summary>
        /// 查询导购员
        /// </summary>
        /// <param name="data"></param>
        /// <remarks>
        /// 接口名：POS/QueryDeliveryStaffs <br />
        /// 入参：{ <br />
        ///     "searchVal": null, <br />
        ///     "rows": 10, <br />
        ///     "page": 1 <br />
        /// } <br />
        /// 出参：{ <br />
        ///     "searchVal": null, <br />
        ///     "total": 3, <br />
        ///     "rows": [{ <br />
        ///         "accnt": "01", <br />
        ///         "name": "示品01", <br />
        ///         "sale_flag": "0", <br />
        ///         "sale_rate": 1.0, <br />
        ///         "back_rate": 0.0, <br />
        ///         "used_flag": "1" <br />
        ///     }, { <br />
        ///         "accnt": "02", <br />
        ///         "name": "示品02", <br />
        ///         "sale_flag": "0", <br />
        ///         "sale_rate": 1.1, <br />
        ///         "back_rate": 0.1, <br />
        ///         "used_flag": "1" <br />
        ///     }], <br />
        ///     "success": true, <br />
        ///     "message": null <br />
        /// } <br />
        /// </remarks>
        [HttpPost]
        public GridResponseDTO<DeliveryStaffDTO> QueryDeliveryStaffs([FromBody] JObject data)
        {
            // Created before the try block so that both the validation exits and the catch block
            // can fill in and return the same response object.
            GridResponseDTO<DeliveryStaffDTO> rdto = new GridResponseDTO<DeliveryStaffDTO>();
            try
            {
                // A missing or unparsable body binds as null; it is reported through the response
                // instead of throwing.
                if (data == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "data");
                    return rdto;
                }
                // Only an absent key fails this check. A key present with JSON null yields a
                // null-typed token, not a C# null, so it passes and ToObject below turns it into a
                // null int.
                if (data["rows"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "rows");
                    return rdto;
                }
                if (data["page"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "page");
                    return rdto;
                }

                // Read as nullable ints so that a JSON null reaches the service as null paging.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                // With loadAll true, rows and page are both cleared, whatever the client sent. For
                // example, rows 10, page 3 and loadAll true call the service with page and rows
                // both null.
                bool loadAll = data["loadAll"] == null ? false : data["loadAll"].ToObject<bool>();
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }

                // operType and status are read here, but only query, a constant true, the paging
                // values and the operator id are passed to the service.
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                string operType = data["operType"] == null ? "" : data["operType"].ToObject<string>();
                string status = data["status"] == null ? "" : data["status"].ToObject<string>();
                // Taken from the base controller, not from the body, so the lookup runs for the
                // current logged-in operator.
                string operId = CurrentOperId;
                int total = 0;
                var list = new List<DeliveryStaffDTO>();
                // The service returns the row list and sets total through its out parameter, which
                // defaults to 0 here.
                list = ComAS.QueryDeliveryStaffs(query, true, page, rows, operId, out total);

                // With paging cleared, total is replaced by the number of rows returned. Returning
                // 25 staff makes total 25, whatever the service reported.
                if (loadAll)
                {
                    total = list.Count;
                }

                // Rows are copied into the grid only when present, so an empty or null result
                // gives an empty rows list with the total that was computed.
                if (list != null && list.Count > 0)
                {
                    rdto.rows.AddRange(list);
                }
                // Assigned after the loadAll adjustment so that the client sees the recomputed
                // count.
                rdto.total = total;
                return rdto;
            }
            catch (Exception ex)
            {
                // Failure is returned in the response body with the exception message; the request
                // itself still succeeds at the HTTP level.
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }

        /// <summary>
        /// 查询卡类分类
        /// </summary>
        /// <param name="data"></param>
        /// <remarks>
        ///接口名：POS/QueryCardTypes <br />
        /// 入参：{ <br />
        ///     "searchVal": null, <br />
        ///     "rows": 10, <br />
        ///     "page": 1, <br />
        /// } <br />
        /// 出参：{ <br />
        ///     "searchVal": null, <br />
        ///     "total": 3, <br />
        ///     "rows": [{ <br />
        ///         "defaultoth_id": "特殊场合备注", <br />
        ///         "card_class": "01", <br />
        ///         "name": "储值卡", <br />
        ///         "used_flag": "1", <br />
        ///         "step_num": 1 <br />
        ///     }], <br />
        ///     "success": true <br />
        /// } <br />
        /// </remarks>
        [HttpPost]
        public GridResponseDTO<CardTypeDTO> QueryCardTypes([FromBody] JObject data)
        {
            // Unlike the other grid endpoints, rows and page are optional here and default to null
            // when absent.
            GridResponseDTO<CardTypeDTO> rdto = new GridResponseDTO<CardTypeDTO>();
            try
            {
                if (data == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "data");
                    return rdto;
                }
                // A page value whose text is "2" returns the empty grid at once, without calling
                // the service. This happens whether the page was sent as the number 2 or the
                // string "2".
                if (data["page"]!=null&&data["page"].ToString()=="2")
                {
                    return rdto;
                }
                // Absent keys become null directly, so a body without paging calls the service
                // with null page and rows.
                int? rows = data["rows"] == null ? null : data["rows"].ToObject<int?>();
                int? page = data["page"] == null ? null : data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] == null ? false : data["loadAll"].ToObject<bool>();
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }

                // clsNo and query default to empty strings when missing and go to the card-type
                // service as filters.
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                string clsNo = data["clsNo"] == null ? "" : data["clsNo"].ToObject<string>();

                int total = 0;
                var list = new List<CardTypeDTO>();
                // A new CardTypeAppService is created for each call instead of using ComAS. Area
                // login state, the area number and the branch number come from the base
                // controller, so results depend on where the caller is logged in.
                list = new JalviNo.CalteNo.Application.Vip.CardTypeAppService()
                    .QueryCardTypes(clsNo, query, IsAreaLogin, CurrentAreaNo, CurrentBranchNo,
                  page, rows, out total);

                // The pid filter runs in memory after the service has already paged the rows. Both
                // sides are trimmed, so "01 " matches "01". Unless loadAll is set, total still
                // holds the service count from before filtering.
                if (data["pid"] != null)
                {
                    var pid = data["pid"].ToObject<string>();
                    list = list.Where(t => t.pid.Trim() == pid.Trim()).ToList();
                }
                // With loadAll, total becomes the count after the pid filter. For example, 12
                // types filtered to 4 give total 4.
                if (loadAll)
                {
                    total = list.Count;
                }

                if (list != null && list.Count > 0)
                {
                    rdto.rows.AddRange(list);
                }
                rdto.total = total;
                return rdto;
            }
            catch (Exception ex)
            {
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }

        /// <summary>
        /// 提成设置查询
        /// </summary>
        /// <param name="data"></param>
        /// <remarks>
        ///接口名：POS/QueryDeductTypes <br />
        /// 入参：{ <br />
        ///     "searchVal": null, <br />
        ///     "rows": 10, <br />
        ///     "page": 1, <br />
        /// } <br />
        /// 出参：{ <br />
        ///     "deduct_id": "A", <br />
        ///     "name": "开卡提成", <br />
        ///     "amt": null, <br />
        ///     "rate_flag": 1, <br />
        ///     "rate": 0, <br />
        ///     "used_flag": "1" <br />
        /// } <br />
        /// </remarks>
        [HttpPost]
        public GridResponseDTO<DeductTypeDTO> QueryDeductTypes([FromBody] JObject data)
        {
            // Same shape as the staff query: rows and page keys are required, and loadAll can
            // clear them.
            GridResponseDTO<DeductTypeDTO> rdto = new GridResponseDTO<DeductTypeDTO>();
            try
            {
                if (data == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "data");
                    return rdto;
                }
                if (data["rows"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "rows");
                    return rdto;
                }
                if (data["page"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "page");
                    return rdto;
                }

                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] == null ? false : data["loadAll"].ToObject<bool>();
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }

                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                // tradeVersions defaults to the string "1" when absent and is passed as text to
                // the service.
                string tradeVersions=data["tradeVersions"] == null ? "1" : data["tradeVersions"].ToObject<string>();
                int total = 0;
                var list = new List<DeductTypeDTO>();
                // No operator or branch context is passed here, only the search text, trade
                // version and paging.
                list =ComAS.QueryDeductTypes(query, tradeVersions, page, rows, out total);

                // As in the other grids, a full load reports the number of rows returned as total.
                if (loadAll)
                {
                    total = list.Count;
                }
                if (list != null && list.Count > 0)
                {
                    rdto.rows.AddRange(list);
                }
                rdto.total = total;
                return rdto;
            }
            catch (Exception ex)
            {
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }
        /// <summary>
        /// 提成设置查询根据编号查询
        /// </summary>
        /// <param name="data"></param>
        /// <remarks>
        ///接口名：POS/QueryDeductTypesById <br />
        /// 入参：{ <br />
        ///     "id": 10, <br />
        ///     "tradeVersions": 1, <br />
        /// } <br />
        /// 出参：{ <br />
        ///     "count": 1, <br />
        ///     "data": { <br />
        ///         "deduct_id": "A", <br />
        ///         "name": "开卡提成", <br />
        ///         "amt": null, <br />
        ///         "rate_flag": 1, <br />
        ///         "rate": 0.0, <br />
        ///         "used_flag": "1" <br />
        ///        },
        ///     "success": true, <br />
        ///     "message": null <br />
        /// } <br />
        /// </remarks>
        [HttpPost]
        public QueryOneResponseDTO<DeductTypeDTO> QueryDeductTypesById([FromBody] JObject data)
        {
            // Single-record lookup: data carries the row only when exactly one match is found, and
            // count tells the caller how many rows matched.
            QueryOneResponseDTO<DeductTypeDTO> rdto = new QueryOneResponseDTO<DeductTypeDTO>();
            try
            {
                if (data == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "data");
                    return rdto;
                }
                // Only the id key is required; tradeVersions falls back to "1" below.
                if (data["id"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "id");
                    return rdto;
                }

                // A JSON null id passes the presence check above, and its Trim call then throws
                // and ends in the catch block.
                string id = data["id"].ToObject<string>();
                string tradeVersions = data["tradeVersions"] == null ? "1" : data["tradeVersions"].ToObject<string>();
                // A whitespace-only id such as "  " is refused before any service call; the format
                // call has no placeholder, so the id is not placed in the message.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    rdto.success = false;
                    rdto.message = string.Format("请输入提成类型编码！", id);
                    return rdto;
                }
                // The untrimmed id goes to the service; trimming is used only for the emptiness
                // check.
                var list = ComAS.QueryDeductTypesById(id, tradeVersions);
                if (list != null && list.Count > 0)
                {
                    // Several matches leave data null and report the number of matches, so count 2
                    // with null data means the code is ambiguous.
                    if (list.Count > 1)
                    {
                        rdto.data = null;
                        rdto.count = list.Count;
                    }
                    else
                    {
                        rdto.data = list[0];
                        rdto.count = list.Count;
                    }
                }
                else
                {
                    // No match keeps success unchanged and reports count 0 with a message that
                    // places the id in the text.
                    rdto.data = null;
                    rdto.count = 0;
                    rdto.message = string.Format("提成类型编码【{0}】不存在或已被停用！", id);
                }
                return rdto;
            }
            catch (Exception ex)
            {
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }

        /// <summary>
        /// Pages through the baby-section base codes: rows and page are required, loadAll clears
        /// them, and the optional query string filters the results.
        /// </summary>
        [HttpPost]
        public GridResponseDTO<BaseCodeDTO> QueryBabySections([FromBody] JObject data)
        {
            GridResponseDTO<BaseCodeDTO> rdto = new GridResponseDTO<BaseCodeDTO>();
            try
            {
                if (data == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "data");
                    return rdto;
                }
                if (data["rows"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "rows");
                    return rdto;
                }
                if (data["page"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "page");
                    return rdto;
                }

                // Rows and page are converted only after both keys are confirmed to be present;
                // JSON nulls still become null ints.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] == null ? false : data["loadAll"].ToObject<bool>();
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }

                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                int total = 0;
                var list = new List<BaseCodeDTO>();
                // Only the query text and paging are passed; no operator or branch context is
                // sent.
                list = ComAS.QueryBabySections(query, page, rows, out total);

                if (loadAll)
                {
                    total = list.Count;
                }

                if (list != null && list.Count > 0)
                {
                    rdto.rows.AddRange(list);
                }
                rdto.total = total;
                return rdto;
            }
            catch (Exception ex)
            {
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }

        /// <summary>
        /// Looks up one baby-section code by id, using the same exactly-one rule as the other
        /// single-record lookups.
        /// </summary>
        [HttpPost]
        public QueryOneResponseDTO<BaseCodeDTO> QueryBabySectionById([FromBody] JObject data)
        {
            QueryOneResponseDTO<BaseCodeDTO> rdto = new QueryOneResponseDTO<BaseCodeDTO>();
            try
            {
                if (data == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "data");
                    return rdto;
                }
                if (data["id"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "id");
                    return rdto;
                }

                string id = data["id"].ToObject<string>();
                // A blank id after trimming is refused, and the service is not called.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    rdto.success = false;
                    rdto.message = string.Format("请输入编码！", id);
                    return rdto;
                }
                // One match fills data; several matches leave data null and report their number in
                // count.
                var list = ComAS.QueryBabySectionById(id);
                if (list != null && list.Count > 0)
                {
                    if (list.Count > 1)
                    {
                        rdto.data = null;
                        rdto.count = list.Count;
                    }
                    else
                    {
                        rdto.data = list[0];
                        rdto.count = list.Count;
                    }
                }
                else
                {
                    // No message is set when nothing matches, unlike the deduct-type lookup; the
                    // caller sees count 0 with null data.
                    rdto.data = null;
                    rdto.count = 0;
                }
                return rdto;
            }
            catch (Exception ex)
            {
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }

        /// <summary>
        /// Pages through stored-value orders, with an optional clsNo class filter in addition to
        /// the search text.
        /// </summary>
        [HttpPost]
        public GridResponseDTO<StoredOrderDTO> QueryStoreds([FromBody] JObject data)
        {
            GridResponseDTO<StoredOrderDTO> rdto = new GridResponseDTO<StoredOrderDTO>();
            try
            {
                if (data == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "data");
                    return rdto;
                }
                if (data["rows"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "rows");
                    return rdto;
                }
                if (data["page"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "page");
                    return rdto;
                }
                // clsNo is read before the paging values and defaults to an empty string.
                string clsNo = data["clsNo"] == null ? "" : data["clsNo"].ToObject<string>();
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] == null ? false : data["loadAll"].ToObject<bool>();
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                int total = 0;
                var list = new List<StoredOrderDTO>();
                // Argument order here is query, then clsNo, then paging, which differs from the
                // card-type call where clsNo comes first.
                list = ComAS.QueryStoreds(query, clsNo, page, rows, out total);
                if (loadAll)
                {
                    total = list.Count;
                }

                if (list != null && list.Count > 0)
                {
                    rdto.rows.AddRange(list);
                }
                rdto.total = total;
                return rdto;
            }
            catch (Exception ex)
            {
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }

        /// <summary>
        /// 通过获取储值定义服务项目类别，查询服务储值型活动类型
        /// </summary>
        /// <param name="data">{ pid: '1',treeClik:false }</param>
        /// <returns></returns>
        [HttpPost]
        public TreeResponseDTO<BaseCodeDTO> QueryStoredTypes([FromBody] JObject data)
        {
            // Returns the stored-value type list as tree nodes for a requested parent.
            TreeResponseDTO<BaseCodeDTO> rdto = new TreeResponseDTO<BaseCodeDTO>();
            try
            {
                if (data == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "data");
                    return rdto;
                }
                // pid is required even though it is only echoed back in the response.
                if (data["pid"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "pid");
                    return rdto;
                }
                string pid = data["pid"].ToObject<string>();
                // The service takes no arguments, so every pid value receives the same node list.
                var list = ComAS.QueryStoredTypes();
                // Echoing pid lets the client attach the returned nodes under the parent it asked
                // for.
                rdto.pid = pid;
                if (list != null && list.Count > 0)
                {
                    // Each code becomes a node built from its id and name, marked "closed", with
                    // the original row attached as node data.
                    var nodelist = list.Select(a => TreeNode<BaseCodeDTO>.NewNode(a.id, a.name, "closed", a)).ToList();
                    rdto.nodes.AddRange(nodelist);
                }
                return rdto;
            }
            catch (Exception ex)
            {
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }

        /// <summary>
        /// 通过明细编码查询储值项目信息
        /// </summary>
        /// <param name="data">{ detailId: '0001'}</param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<StoredOrderDTO> QueryStoredByServerNo([FromBody] JObject data)
        {
            // Finds one stored-value item by the id field; the parameter note mentions detailId,
            // but the code reads only id.
            QueryOneResponseDTO<StoredOrderDTO> rdto = new QueryOneResponseDTO<StoredOrderDTO>();
            try
            {
                if (data == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "data");
                    return rdto;
                }
                if (data["id"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "id");
                    return rdto;
                }
                // A JSON null id throws on the Trim call below and ends in the catch block.
                string id = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    rdto.success = false;
                    rdto.message = string.Format("请输入编码！", id);
                    return rdto;
                }
                // Exactly one match fills data; more than one leaves data null with count set;
                // none gives count 0 and no message.
                var list = ComAS.QueryStoredByServerNo(id);
                if (list != null && list.Count > 0)
                {
                    if (list.Count > 1)
                    {
                        rdto.data = null;
                        rdto.count = list.Count;
                    }
                    else
                    {
                        rdto.data = list[0];
                        rdto.count = list.Count;
                    }
                }
                else
                {
                    rdto.data = null;
                    rdto.count = 0;
                }
                return rdto;
            }
            catch (Exception ex)
            {
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }


        /// <summary>
        /// Pages through completion items with required rows and page keys, an optional loadAll and
        /// an optional query.
        /// </summary>
        [HttpPost]
        public GridResponseDTO<BaseCodeDTO> QueryCompleteItems([FromBody] JObject data)
        {
            // The coupon-type service instance is created outside the try block; the query itself
            // goes through ComAS.
            CouponTypeAppService client = new CouponTypeAppService();
            GridResponseDTO<BaseCodeDTO> rdto = new GridResponseDTO<BaseCodeDTO>();
            try
            {
                if (data == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "data");
                    return rdto;
                }
                if (data["rows"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "rows");
                    return rdto;
                }
                if (data["page"] == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "page");
                    return rdto;
                }

                // A key sent as JSON null passes the presence checks and becomes a null int here.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] == null ? false : data["loadAll"].ToObject<bool>();
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }

                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                int total = 0;
                var list = new List<BaseCodeDTO>();
                // The service gets only the search text and paging; total comes back through the
                // out parameter.
                list = ComAS.QueryCompleteItems(query, page, rows, out total);

                // Replacing total keeps the count in line with the rows sent back when no paging
                // was applied.
                if (loadAll)
                {
                    total = list.Count;
                }

                if (list != null && list.Count > 0)
                {
                    rdto.rows.AddRange(list);
                }
                rdto.total = total;
                return rdto;
            }
            catch (Exception ex)
            {
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }

        /// <summary>
        /// 查询常用短信模版（都是医院模版的概念）
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public virtual GridResponseDTO<MessCommUsedDTO> QueryMessTemplates()
        {
            // Takes no body, so there is nothing to validate; the template list is fetched in
            // full, without paging or a filter.
            GridResponseDTO<MessCommUsedDTO> rdto = new GridResponseDTO<MessCommUsedDTO>();
            try
            {
                List<MessCommUsedDTO> entities = ComAS.QueryMessTemplates();
                // total is set only when templates exist, so an empty result keeps the grid's
                // initial total.
                if (entities != null && entities.Any())
                {
                    rdto.total = entities.Count;
                    rdto.rows.AddRange(entities);
                }
                return rdto;
            }
            catch (Exception ex)
            {
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }
        /// <summary>
        /// 查询供应商
        /// </summary>
        [HttpPost]
        public QueryListResponseDTO<SupplyDTO> MQuerySupplies([FromBody]JObject data)
        {
            // Returns a flat, unpaged supplier list, with the operator and branch context packed
            // into a string dictionary for the service.
            var rdto = new QueryListResponseDTO<SupplyDTO>();
            try
            {
                if (data == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "data");
                    return rdto;
                }
                string searchVal = data["query"] == null ? "" : data["query"].ToObject<string>();
                string clsNo = data["clsNo"] == null ? "" : data["clsNo"].ToObject<string>();
                string status = data["status"] == null ? "" : data["status"].ToObject<string>();
                // Dictionary keys are passed through exactly as written, including "BranchAearNo",
                // so the receiving service must use the same spellings. Boolean flags are sent as
                // their ToString text, such as "True" or "False".
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("branch_no", CurrentBranchNo);
                dic.Add("IsBranchLeague", Gvar.IsBranchLeague.ToString());
                dic.Add("IsAreaOper", Gvar.IsAreaOper.ToString());
                dic.Add("BranchAearNo", Gvar.CBranchAearNo);
                dic.Add("BranchHeader", Gvar.BranchHeader);
                dic.Add("TradeType", CurrentBranchTradeType);
                dic.Add("OperId", CurrentOperId);
                dic.Add("IsSupVisible", CurrentBranchSupVisible.ToString());
                int total = 0;
                // page and rows are passed as null, so no paging is applied here, and the out
                // total is not copied into the response.
                var list = ComAS.QuerySupplies(clsNo, searchVal, null, null, status, CurrentBranchNo, out total, dic);
                // Suppliers are sorted by id in memory before being returned, whatever order the
                // service used.
                list = list.OrderBy(t => t.id).ToList();
                rdto.data.AddRange(list);
                return rdto;
            }
            catch (Exception ex)
            {
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }

        /// <summary>
        /// 查询商品
        /// </summary>
        [HttpPost]
        public QueryListResponseDTO<MItemDTO> MQueryItems([FromBody]JObject data)
        {
            // Searches items for a document type given by transNo. It builds an object dictionary
            // of filters, changes it according to the type, and adds branch context before calling
            // the service.
            var rdto = new QueryListResponseDTO<MItemDTO>();
            try
            {
                if (data == null)
                {
                    rdto.success = false;
                    rdto.message = string.Format(Message.ArgNull, "data");
                    return rdto;
                }
                // searchVal, topNum and transNo are read without presence checks, so a body
                // missing any of them throws and is reported through the catch block.
                string searchVal = data["searchVal"].ToObject<string>();
                string topNum = data["topNum"].ToObject<string>();
                // supNo is optional. When it is absent, the key is left out of the dictionary, so
                // no supplier filter is sent.
                string supNo = data["supNo"] == null ? null : data["supNo"].ToObject<string>();
                string transNo = data["transNo"].ToObject<string>();
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("itemNo", searchVal);
                dic.Add("topNum", topNum);
                if (supNo != null)
                {
                    dic.Add("supNo", supNo);//为null就是全部供应商
                }
                // PO, PI and RO also pass transNo itself to the service; the other types add only
                // their own filter keys.
                if (transNo == "PO" || transNo == "PI" || transNo == "RO")
                {
                    // Unless the supitem_ctrl system setting reads "1", a supplied supplier filter
                    // is replaced with an empty string instead of being removed. For example, PO
                    // with supNo "S01" and the setting at "0" sends supNo "".
                    if (_sysSetting.GetSystemValByVarId("supitem_ctrl", "0", true) != "1")
                    {
                        if (dic.ContainsKey("supNo"))
                        {
                            dic["supNo"] = "";
                        }
                    }
                    // Only PI needs a branchNo from the body; it is sent under the key
                    // pi_branch_no.
                    if(transNo == "PI")
                    {
                        string branchNo = data["branchNo"].ToObject<string>();
                        dic.Add("pi_branch_no", branchNo);
                    }
                    dic.Add("transNo", transNo);
                }
                else if (transNo == "Scale")
                {
                    // The Scale type limits the search with a measureFlag value that lists two
                    // codes, "1,2".
                    dic.Add("measureFlag", "1,2");
                }
                else if (transNo == "OO")
                {
                    // The OO type adds three fixed flag values; none of them come from the
                    // request.
                    dic.Add("sale_flag", "2");
                    dic.Add("item_stock", "1");
                    dic.Add("combine_sta", "1");
                }
                else if (transNo == "CR")
                {
                    // CR requires bathClss and bathBrand in the body and forwards both as filters;
                    // a missing key throws.
                    string bathClss = data["bathClss"].ToObject<string>();
                    string bathBrand = data["bathBrand"].ToObject<string>();
                    dic.Add("bathClss", bathClss);
                    dic.Add("bathBrand", bathBrand);
                    
                }
                // Branch context is added after the type-specific keys so that it is present for
                // every transNo value.
                dic.Add("CurrentIsBranchLeague", CurrentIsBranchLeague);
                dic.Add("CurrentBranchTradeType", CurrentBranchTradeType);
                dic.Add("CurrentBranchHeader", CurrentBranchHeader);
                // The operator and branch numbers go as separate arguments, not through the
                // dictionary.
                var list = ComAS.MQueryItems(dic, CurrentOperId, CurrentBranchNo);
                if (list != null && list.Count > 0)
                {
                    // Matches are sorted by item_no before being returned.
                    list = list.OrderBy(t => t.item_no).ToList();
                    rdto.data.AddRange(list);
                }
                else
                {
                    // With no matches, data is set to null instead of an empty list while success
                    // stays unchanged, so clients must check for null.
                    rdto.data = null;
                    // An empty search gives a general not-found message; any other search places
                    // the search text in the message.
                    if (searchVal == "")
                    {
                        rdto.message = string.Format("不存在相应的商品！", searchVal);
                    }
                    else
                    {
                        rdto.message = string.Format("商品【{0}】不存在！", searchVal);
                    }
                }
                return rdto;
            }
            catch (Exception ex)
            {
                // Exceptions from the direct key reads above end here, and the response carries
                // the exception message.
                rdto.success = false;
                rdto.message = ex.Message;
                return rdto;
            }
        }

    }
}
