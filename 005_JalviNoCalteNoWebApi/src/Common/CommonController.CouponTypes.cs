/*
 * Web API endpoints that each take a JSON body and turn it into a query against an application
 * service, handing back the result in a small response wrapper. The endpoints fall into three
 * shapes. Grid endpoints return rows plus a total. Single-record endpoints return the record only
 * on exactly one match and report the match count. Preview endpoints build a raw JObject holding
 * success and message, or data. Most endpoints go through the CommonAppService held by the
 * controller, while others create a CouponTypeAppService or JiCiPackageAppService per call.
 * Branch, area and operator details come from inherited members rather than from the request.
 */
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Application.Vip;
using JalviNo.CalteNo.Common;
using System;
using System.Collections.Generic;
using System.Web.Http;

namespace JalviNo.CalteNo.WebApi.Common
{
    public partial class CommonController : BaseController
    {
        /// <summary>
        /// The CommonAppService used by most endpoints here; it is set once in the constructor and
        /// only read afterwards.
        /// </summary>
        protected CommonAppService ComAS { get; }

        /// <summary>
        /// A new CommonAppService is created for each controller instance and passed to the base
        /// constructor.
        /// </summary>
        public CommonController() : base(new CommonAppService())
        {
            // Casts the base class's service back to its concrete type so the endpoints can call
            // CommonAppService-specific queries; an InvalidCastException would be thrown here if
            // BaseAS were not a CommonAppService.
            ComAS = (CommonAppService)BaseAS;
        }

        /// <summary>
        /// 按条件查技师信息列表（非分页）
        /// </summary>
        /// <param name="data">传入参数JSON格式：
        /// {
        ///        "query":"LK001",
        ///        "loadAll": false,
        ///        "rows":50,
        ///        "page":1
        /// }
        /// </param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<TechnicianInfoCtrlDTO> QueryTechnicianInfos([FromBody]JObject data)
        {
            // The response object is created before the try block so that both the validation
            // returns and the catch can fill in and return the same instance.
            GridResponseDTO<TechnicianInfoCtrlDTO> respDTO = new GridResponseDTO<TechnicianInfoCtrlDTO>();

            try
            {
                if (data == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(Message.ArgNull, "data");
                    return respDTO;
                }
                // rows and page are required even when loadAll is true, because these checks run
                // before loadAll is read; a body of {"loadAll":true} alone is rejected with the
                // rows message.
                if (data["rows"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(Message.ArgNull, "rows");
                    return respDTO;
                }
                if (data["page"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(Message.ArgNull, "page");
                    return respDTO;
                }

                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                // loadAll defaults to false when the key is missing, so paging applies unless the
                // caller asks otherwise.
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                // Clearing rows and page hands null paging to the service, which is the signal to
                // return every match instead of a single page.
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                // A missing query becomes an empty string rather than null before it reaches the
                // service.
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();

                int total;
                // Besides the filter and paging, the current area, branch and area-login flag are
                // passed, so the list the service returns depends on who is logged in.
                List<TechnicianInfoCtrlDTO> nList = ComAS.QueryTechnicianInfos(query, page, rows, out total, CurrentAreaNo, CurrentBranchNo, IsAreaLogin);
                // When everything is loaded, total is replaced by the number of rows actually
                // returned. For example, rows 50, page 1 and loadAll true call the service with
                // nulls; if 37 technicians come back, total becomes 37.
                if (loadAll)
                {
                    total = nList.Count;
                }
                // Rows are copied into the response's own rows list only when there are any, so an
                // empty result leaves rows as it was created and total still gets set.
                if (nList != null && nList.Count > 0)
                {
                    respDTO.rows.AddRange(nList);
                }
                respDTO.total = total;

                return respDTO;
            }
            catch (Exception ex)
            {
                // Any exception is turned into a failed response carrying the exception message,
                // so callers always receive a wrapper instead of an HTTP error.
                respDTO.success = false;
                respDTO.message = ex.Message;
                return respDTO;
            }
        }

        /// <summary>
        /// 按编码查券类型定义
        /// </summary>
        /// <param name="data">传入参数JSON格式：
        /// {
        ///        "id": "LK001"
        // }
        /// </param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<CouponTypeDTO> QueryCouponTypeById([FromBody]JObject data)
        {
            // Single-record lookup by coupon type code, answered as data plus count.
            QueryOneResponseDTO<CouponTypeDTO> respDTO = new QueryOneResponseDTO<CouponTypeDTO>();

            try
            {
                if (data == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(Message.ArgNull, "data");
                    return respDTO;
                }
                if (data["id"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(Message.ArgNull, "id");
                    return respDTO;
                }

                string id = data["id"].ToObject<string>();
                // An id made up only of spaces is rejected like an empty one; the id passed on to
                // the service is the untrimmed value.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    respDTO.success = false;
                    respDTO.message = $"请输入券类型编码！";
                    return respDTO;
                }
                List<CouponTypeDTO> nList = ComAS.QueryCouponTypeById(id);

                if (nList != null && nList.Count > 0)
                {
                    // When more than one coupon type matches, data stays null and only the count
                    // is reported, which lets the caller tell an ambiguous code from a unique one.
                    if (nList.Count > 1)
                    {
                        respDTO.data = null;
                        respDTO.count = nList.Count;
                    }
                    else
                    {
                        // Exactly one match: that record is returned and count is 1.
                        respDTO.data = nList[0];
                        respDTO.count = nList.Count;
                    }
                }
                else
                {
                    // No match sets count to 0 and a not-found message naming the id, but success
                    // is not changed here, so the caller has to check count rather than success.
                    respDTO.data = null;
                    respDTO.count = 0;
                    respDTO.message = $"券类型【{id}】不存在！";
                }

                return respDTO;
            }
            catch (Exception ex)
            {
                respDTO.success = false;
                respDTO.message = ex.Message;
                return respDTO;
            }
        }

        /// <summary>
        /// 按条件查体验券类型明细(非分页)
        /// </summary>
        /// <param name="data">传入参数JSON格式：
        /// {
        ///        "query":"code=2;name=测试代金券",
        ///        "loadAll": false,
        ///        "rows":10,
        ///        "page":1
        /// }
        /// </param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<CouponTypeDTO> QuerySystemGeneratesNumberOfCouponTypes([FromBody]JObject data)
        {
            // This local variable hides the controller's ComAS property, so within this method
            // ComAS means a fresh CouponTypeAppService and not the CommonAppService.
            CouponTypeAppService ComAS = new CouponTypeAppService();

            GridResponseDTO<CouponTypeDTO> respDTO = new GridResponseDTO<CouponTypeDTO>();

            try
            {
                if (data == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "data");
                    return respDTO;
                }
                if (data["rows"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "rows");
                    return respDTO;
                }
                if (data["page"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "page");
                    return respDTO;
                }

                // Paging handling matches the technician query: rows and page must be present, and
                // loadAll turns both into null.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();

                int total;
                // Unlike the technician query, no branch or area context is passed here; only the
                // filter text and paging reach the service.
                List<CouponTypeDTO> nList = ComAS.GetSystemGeneratesNumberOfCouponTypes(query, page, rows, out total);
                if (loadAll)
                {
                    // With loadAll, total becomes the count of returned rows rather than the value
                    // the service wrote to total.
                    total = nList.Count;
                }
                if (nList != null && nList.Count > 0)
                {
                    respDTO.rows.AddRange(nList);
                }
                respDTO.total = total;

                return respDTO;
            }
            catch (Exception ex)
            {
                respDTO.success = false;
                respDTO.message = ex.Message;
                return respDTO;
            }
        }

        /// <summary>
        /// POS支付方式信息查询
        /// 示例：<code>
        /// { }
        /// </code>
        /// 
        /// </summary>
        [HttpPost]
        public List<SalePayWayDTO> QuerySalePayWay([FromBody]JObject Data)

        {
            // The result list is created up front so that both the normal path and the catch
            // return a list and never null.
            List<SalePayWayDTO> NList = new List<SalePayWayDTO>();
            try
            {
                // Pay ways come from the CommonAppService and are copied one by one into the list
                // created above; a null or empty result leaves that list empty.
                List<SalePayWayDTO> list = ComAS.QueryPosPayWays();
                if (list != null && list.Count > 0)
                {
                    foreach (SalePayWayDTO dto in list)
                    {
                        NList.Add(dto);
                    }
                }
                return NList;

            }
            catch (Exception) { return NList; }
        }

        /// <summary>
        /// 按类型查询基础编码(非分页）
        /// </summary>
        /// <param name="data">传入参数JSON格式：
        /// {
        //     "typeNo":"JA"
        // }
        /// </param>
        /// <returns></returns>
        [HttpPost]
        public List<BaseCodeDTO> QueryBaseCodeByTypeNo([FromBody]JObject data)
        {
            List<BaseCodeDTO> nlist = new List<BaseCodeDTO>();

            // The type code defaults to "SW" when the body or its typeNo key is missing. Otherwise
            // the token's ToString value is used without any trimming or emptiness check.
            string typeNo = data != null && data["typeNo"] != null ? data["typeNo"].ToString() : "SW";
            // This endpoint has no try/catch, so an exception thrown by the service, or by
            // AddRange below, goes up to the Web API pipeline instead of becoming a message.
            List<BaseCodeDTO> list = ComAS.QueryBaseCodeByTypeNo(typeNo, true);
            nlist.AddRange(list);

            return nlist;
        }

        /// <summary>
        /// 券类型表查询
        /// </summary>
        /// <example>
        /// <code>
        /// {
        ///
        /// }
        /// </code>
        /// </example>

        [HttpPost]
        public GridResponseDTO<CouponTypeDTO> QueryCouponTypes([FromBody]JObject data)
        {
            // As in the system-generated coupon query, a local CouponTypeAppService hides the
            // ComAS property for the whole method.
            CouponTypeAppService ComAS = new CouponTypeAppService();

            GridResponseDTO<CouponTypeDTO> respDTO = new GridResponseDTO<CouponTypeDTO>();

            try
            {
                if (data == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "data");
                    return respDTO;
                }
                if (data["rows"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "rows");
                    return respDTO;
                }
                if (data["page"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "page");
                    return respDTO;
                }

                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                // certType is the one extra filter compared with the system-generated coupon
                // query; a missing key becomes an empty string.
                string certType = data["certType"] == null ? "" : data["certType"].ToObject<string>();

                int total;
                // This calls the same service method as the system-generated coupon query, only
                // with certType added, so both endpoints share one search path and differ only in
                // that filter.
                List<CouponTypeDTO> nList = ComAS.GetSystemGeneratesNumberOfCouponTypes(query, page, rows, out total, certType);
                if (loadAll)
                {
                    // As elsewhere, loadAll replaces total with the number of rows returned.
                    total = nList.Count;
                }
                if (nList != null && nList.Count > 0)
                {
                    respDTO.rows.AddRange(nList);
                }
                respDTO.total = total;

                return respDTO;
            }
            catch (Exception ex)
            {
                respDTO.success = false;
                respDTO.message = ex.Message;
                return respDTO;
            }
        }

        /// <summary>
        /// 外加项目类型定义一览表
        /// </summary>
        /// <example>
        /// <code>
        /// {
        ///     "query":"16位外加码",
        ///     "loadAll":false,
        ///      "rows":10 ,
        ///      "page":1
        /// }
        /// </code>
        /// </example>

        [HttpPost]
        public GridResponseDTO<PlusDTO> QueryPlus([FromBody]JObject data)
        {
            // Extra-item type list; here ComAS is the controller's CommonAppService property,
            // because no local variable hides it in this method.
            GridResponseDTO<PlusDTO> respDTO = new GridResponseDTO<PlusDTO>();

            try
            {
                if (data == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "data");
                    return respDTO;
                }
                if (data["rows"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "rows");
                    return respDTO;
                }
                if (data["page"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "page");
                    return respDTO;
                }

                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();

                int total;
                // GetPlus takes only the filter text and paging, with no branch or area context.
                List<PlusDTO> nList = ComAS.GetPlus(query, page, rows, out total);
                if (loadAll)
                {
                    // With loadAll, total equals the number of rows returned, not the service's
                    // total.
                    total = nList.Count;
                }
                if (nList != null && nList.Count > 0)
                {
                    respDTO.rows.AddRange(nList);
                }
                respDTO.total = total;

                return respDTO;
            }
            catch (Exception ex)
            {
                respDTO.success = false;
                respDTO.message = ex.Message;
                return respDTO;
            }
        }

        /// <summary>
        /// 查询会员还未激活的计次套餐
        /// </summary>
        /// <example>
        /// <code>
        /// {
        ///	"query":"包含关键字的记录",
        ///	"rows":50,
        ///	"page":1
        /// }
        /// </code>
        /// </example>
        [HttpPost]
        public GridResponseDTO<JiCiPackageMasterDTO> QueryPackages([FromBody]JObject data)
        {
            // This endpoint has no try/catch; an exception thrown while reading the body or
            // querying packages goes up to the Web API pipeline.
            GridResponseDTO<JiCiPackageMasterDTO> respDTO = new GridResponseDTO<JiCiPackageMasterDTO>();
            // The key name is kept in a local string and used for both the null test and the read
            // below.
            string Query = "query";
            if (data == null)
            {
                respDTO.success = false;
                respDTO.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "data");
                return respDTO;
            }

            // Only the body itself is checked for null before rows and page are read, so, unlike
            // the other grid endpoints, there is no ArgNull message for these keys.
            int? rows = data["rows"].ToObject<int?>();
            int? page = data["page"].ToObject<int?>();
            bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
            if (loadAll)
            {
                rows = null;
                page = null;
            }

            string query = data[Query] == null ? string.Empty : data[Query].ToObject<string>();
            int total;
            // A new JiCiPackageAppService is created per request to search count-based packages.
            List<JiCiPackageMasterDTO> nList = new JiCiPackageAppService().GetJiciPackages(query, page, rows, out total);
            if (loadAll)
            {
                // When everything is loaded, total is the number of packages returned.
                total = nList.Count;
            }
            if (nList != null && nList.Count > 0)
            {
                respDTO.rows.AddRange(nList);
            }
            respDTO.total = total;

            return respDTO;
        }
        /// <summary>
        /// 按编码查询还未激活的计次套餐
        /// </summary>
        /// <example>
        /// <code>
        /// {
        ///		"id": "1001"
        /// }
        /// </code>
        /// </example>
        [HttpPost]
        public QueryOneResponseDTO<JiCiPackageMasterDTO> QueryPackageById([FromBody]JObject data)
        {
            // Single count-based package lookup by code, with no try/catch, so exceptions reach
            // the pipeline.
            QueryOneResponseDTO<JiCiPackageMasterDTO> respDTO = new QueryOneResponseDTO<JiCiPackageMasterDTO>();
            string id = "id";
            if (data == null)
            {
                respDTO.success = false;
                respDTO.message = string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "data");
                return respDTO;
            }

            // A missing id key becomes an empty string, so it falls into the "please enter a
            // package code" message below rather than an ArgNull message.
            string ID = data[id] == null ? string.Empty : data[id].ToObject<string>();
            if (string.IsNullOrEmpty(ID.Trim()))
            {
                respDTO.success = false;
                respDTO.message = $"请输入套餐编码！";
                return respDTO;
            }
            JiCiPackageAppService App = new JiCiPackageAppService();
            // A fresh JiCiPackageAppService is used for the lookup, as in the package list
            // endpoint.
            List<JiCiPackageMasterDTO> nList = App.GetJiciPackageById(ID);

            if (nList != null && nList.Count > 0)
            {
                // Several matches give null data with the match count; exactly one gives that
                // record with count 1.
                if (nList.Count > 1)
                {
                    respDTO.data = null;
                    respDTO.count = nList.Count;
                }
                else
                {
                    respDTO.data = nList[0];
                    respDTO.count = nList.Count;
                }
            }
            else
            {
                // No match reports count 0 and a not-found message naming the code, and success is
                // not set here.
                respDTO.data = null;
                respDTO.count = 0;
                respDTO.message = $"套餐编码【{ID}】不存在！";
            }

            return respDTO;
        }

        /// <summary>
        /// 销售预览单据
        /// </summary>
        /// <param name="data">传入参数JSON格式：
        /// {
        ///    flow_no :NUMBER,      //销售预览单据号
        /// }
        /// </param>
        /// <returns></returns>
        [HttpPost]
        public JObject QueryPos([FromBody]JObject data)
        {
            // The response is built by hand: a failure adds success false and a message, while a
            // success adds only a data property and no success key.
            JObject resp = new JObject();
            if (data == null)
            {
                resp.Add(new JProperty("success", false));
                resp.Add(new JProperty("message", string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "data")));
                return resp;
            }

            if (data["flow_no"] == null)
            {
                resp.Add(new JProperty("success", false));
                resp.Add(new JProperty("message", string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "flow_no")));
                return resp;
            }

            string errText = "";
            // flow_no is read as a string whatever JSON type it arrives as, and is handed to the
            // service unchanged.
            string flowNo = data["flow_no"].ToObject<string>();

            // The service receives the operator, branch, trade type, area-login flag and area
            // number of the current login along with the document number; it reports problems
            // through errText.
            PosPreviewDTO dto = ComAS.QueryPos(flowNo, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo, out errText);
            // A null preview is the service's failure signal, and the message sent back is
            // whatever errText holds at that point.
            if (dto == null)
            {
                resp.Add(new JProperty("success", false));
                resp.Add(new JProperty("message", errText));
                return resp;
            }

            // The preview DTO is serialized into the data property with the default serializer
            // settings of JObject.FromObject.
            resp.Add(new JProperty("data", JObject.FromObject(dto)));
            return resp;
        }

        /// <summary>
        /// 计次开卡销售预览单据
        /// </summary>
        /// <param name="data">传入参数JSON格式：
        /// {
        ///    flow_no :NUMBER,      //销售预览单据号
        /// }
        /// </param>
        /// <returns></returns>
        [HttpPost]
        public JObject QueryJiCiPos([FromBody]JObject data)
        {
            // Same response shape as QueryPos: success and message on failure, and only data on
            // success.
            JObject resp = new JObject();
            if (data == null)
            {
                resp.Add(new JProperty("success", false));
                resp.Add(new JProperty("message", string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "data")));
                return resp;
            }

            if (data["flow_no"] == null)
            {
                resp.Add(new JProperty("success", false));
                resp.Add(new JProperty("message", string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "flow_no")));
                return resp;
            }

            string errText = "";
            string flowNo = data["flow_no"].ToObject<string>();

            // This takes the same login context as QueryPos but calls the count-based card-opening
            // preview.
            JiCiPOSPreviewDTO dto = ComAS.QueryJiCiPos(flowNo, CurrentOperId, CurrentBranchNo, CurrentBranchTradeType
                , IsAreaLogin, CurrentAreaNo, out errText);
            // A null DTO means failure, and errText from the service becomes the message.
            if (dto == null)
            {
                resp.Add(new JProperty("success", false));
                resp.Add(new JProperty("message", errText));
                return resp;
            }

            resp.Add(new JProperty("data", JObject.FromObject(dto)));
            return resp;
        }

        /// <summary>
        /// 计次充值预览单据信息
        /// </summary>
        /// <param name="data">传入参数JSON格式：
        /// {
        ///    sheet_no :NUMBER,      //销售预览单据号
        ///    server_no :NUMBER
        /// }
        /// </param>
        /// <returns></returns>
        [HttpPost]
        public JObject QueryJiCiRechargePos([FromBody]JObject data)
        {
            // Recharge preview: both sheet_no and server_no are required, and each missing key
            // gets its own ArgNull message in that order.
            JObject resp = new JObject();
            if (data == null)
            {
                resp.Add(new JProperty("success", false));
                resp.Add(new JProperty("message", string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "data")));
                return resp;
            }

            if (data["sheet_no"] == null)
            {
                resp.Add(new JProperty("success", false));
                resp.Add(new JProperty("message", string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "sheet_no")));
                return resp;
            }

            if (data["server_no"] == null)
            {
                resp.Add(new JProperty("success", false));
                resp.Add(new JProperty("message", string.Format(JalviNo.CalteNo.Common.Message.ArgNull, "server_no")));
                return resp;
            }

            string errText = "";
            // The sheet_no value is passed to the service as the sale number; both values are read
            // as strings.
            string saleNo = data["sheet_no"].ToObject<string>();
            string serverNo = data["server_no"].ToObject<string>();

            // Alongside the two numbers, the service receives the same operator, branch,
            // trade-type and area context as the other preview endpoints.
            JiCiPOSRechargePreviewDTO dto = ComAS.QueryJiCiRechargePos(saleNo, serverNo, CurrentOperId, CurrentBranchNo,
                CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo, out errText);

            // A null preview is reported as a failure carrying the service's errText.
            if (dto == null)
            {
                resp.Add(new JProperty("success", false));
                resp.Add(new JProperty("message", errText));
                return resp;
            }

            // On success only the serialized preview is returned under data.
            resp.Add(new JProperty("data", JObject.FromObject(dto)));
            return resp;
        }

        /// <summary>
        /// 按编码查采购供应商信息
        /// </summary>
        /// <param name="data">传入参数JSON格式：
        /// {
        ///        "id": "L0001"
        // }
        /// </param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<SupplyDTO> QueryPurchaseSupplyById([FromBody]JObject data)
        {
            // Supplier lookup by code, answered in the same data plus count wrapper as the other
            // single-record endpoints.
            QueryOneResponseDTO<SupplyDTO> respDTO = new QueryOneResponseDTO<SupplyDTO>();

            try
            {
                if (data == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(Message.ArgNull, "data");
                    return respDTO;
                }
                if (data["id"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(Message.ArgNull, "id");
                    return respDTO;
                }

                string id = data["id"].ToObject<string>();
                // An id of only spaces is rejected; the untrimmed id is what goes to the service.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    respDTO.success = false;
                    respDTO.message = string.Format("请输入供应商编码！");
                    return respDTO;
                }

                // The service receives branch and login context through this string dictionary:
                // the current branch, two global flags, trade type, operator and the
                // supplier-visibility setting. The boolean flags are sent as their ToString text.
                Dictionary<string, string> IDics = new Dictionary<string, string>();
                IDics.Add("branch_no", CurrentBranchNo);
                IDics.Add("IsBranchLeague", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.IsBranchLeague.ToString());
                IDics.Add("BranchHeader", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.BranchHeader);
                IDics.Add("TradeType", CurrentBranchTradeType);
                IDics.Add("OperId", CurrentOperId);
                IDics.Add("IsSupVisible", CurrentBranchSupVisible.ToString());

                // Because dto is an out argument, the service must assign it, so this initial
                // instance is replaced by whatever the service returns.
                SupplyDTO dto = new SupplyDTO();
                string errText = "";
                int result = ComAS.QueryPurchaseSupplyById(id, CurrentBranchNo, out dto, out errText, IDics);

                // The service's return value acts as a match count: 0 or more than 1 returns that
                // count and errText with no data. Any other value takes the else branch and
                // returns the supplier with count 1.
                if (result == 0 || result > 1)
                {
                    respDTO.count = result;
                    respDTO.message = errText;
                }
                else
                {
                    respDTO.data = dto;
                    respDTO.count = 1;
                }

                return respDTO;
            }
            catch (Exception ex)
            {
                // Exceptions become a failed response holding the exception message.
                respDTO.success = false;
                respDTO.message = ex.Message;
                return respDTO;
            }
        }

        /// <summary>
        /// 按条件查采购供应商列表
        /// </summary>
        /// <param name="data">传入参数JSON格式：
        /// {
        ///        "clsNo":"CN1001",
        ///        "loadAll": false,
        ///        "rows":50,
        ///        "query":"2",
        ///        "page":1
        /// }
        /// </param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<SupplyDTO> QueryPurchaseSupplies([FromBody]JObject data)
        {
            // Supplier list search with paging, category and status filters, and the same branch
            // context dictionary as the single lookup.
            GridResponseDTO<SupplyDTO> respDTO = new GridResponseDTO<SupplyDTO>();

            try
            {
                if (data == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(Message.ArgNull, "data");
                    return respDTO;
                }
                if (data["rows"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(Message.ArgNull, "rows");
                    return respDTO;
                }
                if (data["page"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(Message.ArgNull, "page");
                    return respDTO;
                }

                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                if (loadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                string clsNo = data["clsNo"] == null ? "" : data["clsNo"].ToObject<string>();
                // status is read like query and clsNo, so a missing key becomes an empty string.
                string status = data["status"] == null ? "" : data["status"].ToObject<string>();

                // The context dictionary is built the same way as in QueryPurchaseSupplyById, so
                // both supplier endpoints pass the service the same branch and login details.
                Dictionary<string, string> IDics = new Dictionary<string, string>();
                IDics.Add("branch_no", CurrentBranchNo);
                IDics.Add("IsBranchLeague", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.IsBranchLeague.ToString());
                IDics.Add("BranchHeader", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.BranchHeader);
                IDics.Add("TradeType", CurrentBranchTradeType);
                IDics.Add("OperId", CurrentOperId);
                IDics.Add("IsSupVisible", CurrentBranchSupVisible.ToString());

                // total starts at 0 here, and the service also writes it through the out
                // parameter.
                int total = 0;
                List<SupplyDTO> nList = ComAS.QueryPurchaseSupplies(clsNo, query, page, rows, status, CurrentBranchNo, out total, IDics);
                if (loadAll)
                {
                    // With loadAll, total becomes the number of suppliers returned.
                    total = nList.Count;
                }
                if (nList != null && nList.Count > 0)
                {
                    respDTO.rows.AddRange(nList);
                }
                respDTO.total = total;

                return respDTO;
            }
            catch (Exception ex)
            {
                respDTO.success = false;
                respDTO.message = ex.Message;
                return respDTO;
            }
        }

        /// <summary>
        /// 按编码送奶员信息
        /// </summary>
        /// <param name="data">传入参数JSON格式：
        /// {
        ///        "id": "1001",
        ///        "operType":"1"//操作类型：新增-1；其他-2
        // }
        /// </param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<DeliveryStaffDTO> QueryDeliveryStaffById([FromBody]JObject data)
        {
            // Delivery staff lookup by code, returned as data plus count.
            QueryOneResponseDTO<DeliveryStaffDTO> respDTO = new QueryOneResponseDTO<DeliveryStaffDTO>();

            try
            {
                if (data == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(Message.ArgNull, "data");
                    return respDTO;
                }
                if (data["id"] == null)
                {
                    respDTO.success = false;
                    respDTO.message = string.Format(Message.ArgNull, "id");
                    return respDTO;
                }

                string id = data["id"].ToObject<string>();
                // An id of only spaces is rejected with a message asking for the staff code.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    respDTO.success = false;
                    respDTO.message = $"请输入人员编码！";
                    return respDTO;
                }

                if (data["operType"] != null)
                {
                    string operType = data["operType"].ToObject<string>();
                }
                // The lookup is limited to the current branch; the true argument is passed
                // unchanged to the service.
                List<DeliveryStaffDTO> nList = ComAS.QueryDeliveryStaffById(id, true, CurrentBranchNo);

                if (nList != null && nList.Count > 0)
                {
                    // More than one match returns the count with null data; exactly one returns
                    // that staff record.
                    if (nList.Count > 1)
                    {
                        respDTO.data = null;
                        respDTO.count = nList.Count;
                    }
                    else
                    {
                        respDTO.data = nList[0];
                        respDTO.count = nList.Count;
                    }
                }
                else
                {
                    // No match sets count 0 and a message saying the staff member does not exist
                    // or has been disabled; success is left unchanged.
                    respDTO.data = null;
                    respDTO.count = 0;
                    respDTO.message = $"送奶员【{id}】不存在或已被停用！";
                }

                return respDTO;
            }
            catch (Exception ex)
            {
                // Exceptions become a failed response carrying the exception message.
                respDTO.success = false;
                respDTO.message = ex.Message;
                return respDTO;
            }
        }
    }
}
