/*
 * Serves HTTP endpoints that look up payment methods, branch and customer charge types, supplier
 * areas, items and transaction types, and that read or write system settings. Most query actions
 * take a JSON object body, check the keys they require, copy paging and filter values out of it
 * and pass them to ComAS. The result is wrapped in either a grid response (rows plus total) or a
 * single-record response (data plus count). Inside the try blocks, any thrown exception comes back
 * as success = false with the exception text rather than as an HTTP error. Settings go through
 * _sysSetting, where the stored string "1" is read as enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVMETOR.ISHOP4.WEBSERVICE.BaseData;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Common;
using EVMETOR.eShop.Model;
using JalviNo.CalteNo.Entity.Implementation;
using JalviNo.CalteNo.Infrastructure.Cache;
using JalviNo.CalteNo.PublicComponent;

namespace JalviNo.CalteNo.WebApi.Common
{
    /// <summary>
    /// 公共服务 Controller
    /// </summary>
    public partial class CommonController : BaseController
    {
        #region (二)支付方式维护  /CommonController/QueryPayWay
        /// <summary>
        /// 获取支付方式维护
        /// </summary>
        /// <param name="data">条件集合</param>
        [HttpPost]
        public GridResponseDTO<PayWayDTO> QueryPayWay([FromBody]JObject data)
        {
            // The response is created first so that every early return and the catch block fill in
            // the same object.
            GridResponseDTO<PayWayDTO> response = new GridResponseDTO<PayWayDTO>();
            try
            {
                #region 检验参数
                // The checks run in a fixed order: a missing body is reported before a missing
                // rows key, and rows before page. Only the first missing name is formatted into
                // Message.ArgNull and returned.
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
                #endregion

                // A key that is present but holds JSON null passes the checks above and yields a
                // null int? here, which is passed on to the query unchanged.
                int? pageSize = data["rows"].ToObject<int?>();      // 每页记录数
                int? pageIndex = data["page"].ToObject<int?>();     // 第几页
                // An absent query key becomes an empty string, so the lookup gets a non-null
                // filter unless the key explicitly holds JSON null.
                string queryString = data["query"] == null ? "" : data["query"].ToObject<string>();

                int totalCount;
                // totalCount is the overall match count reported by the query and does not depend
                // on how many rows this page holds. A null or empty list just leaves rows empty.
                var items = ComAS.QueryPayWay(queryString, pageIndex, pageSize, out totalCount);
                if (items != null && items.Count > 0)
                {
                    response.rows.AddRange(items);
                }

                //是会员系统，且没有储值卡支付方式时，加上储值卡支付
                if (_sysSetting.GetSystemValByVarId("supcust_async_vip", "0",true) == "1")
                {
                    // When setting supcust_async_vip reads "1" (it falls back to "0" if unset), a
                    // fixed CZP row with rate 1 and jf_flag "0" is appended after the page's rows.
                    // This happens on every page request.
                    response.rows.Add(new PayWayDTO()
                    {
                        pay_way = "CZP",
                        pay_name = "储值卡支付",
                        pay_memo = "系统默认",
                        rate = Convert.ToDecimal(1),
                        jf_flag = "0"
                    });
                }


                // total is the query's count alone, so the appended CZP row is not included in it.
                response.total = totalCount;
                return response;
            }
            catch (Exception ex)
            {
                // Any exception ends here as a failed response with only its message, including
                // conversion errors such as a non-numeric rows value.
                response.success = false;
                response.message = ex.Message;
                return response;
            }
        }
        #endregion

        #region (三)支付方式查询  /CommonController/QueryPayWayByIdWithType
        /// <summary>
        /// 根据指定类型查询支付方式
        /// </summary>
        /// <param name="data">参数对象</param>
        [HttpPost]
        public QueryOneResponseDTO<PayWayDTO> QueryPayWayByIdWithType([FromBody]JObject data)
        {
            QueryOneResponseDTO<PayWayDTO> response = new QueryOneResponseDTO<PayWayDTO>();
            try
            {
                #region 检验参数
                if (data == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "data");
                    return response;
                }
                // Only the presence of the key is checked here; a blank id is rejected below after
                // trimming.
                if (data["id"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "id");
                    return response;
                }

                string id = data["id"].ToObject<string>();
                // Whitespace-only ids count as empty, so "  " is rejected. An explicit JSON null
                // id makes Trim throw, which the catch turns into a failed response.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    response.success = false;
                    response.message = string.Format("请输入付款方式编码！");
                    return response;
                }
                #endregion 检验参数

                string message = "";
                // payFlag is optional and defaults to an empty string before it is passed along
                // with the id.
                string payFlag = data["payFlag"] == null ? "" : data["payFlag"].ToObject<string>();
                PayWayDTO item;
                // The returned count is the number of matches. The query fills item with the match
                // and supplies message as the text to show otherwise.
                int count = ComAS.QueryPayWayByIdWithType(id, payFlag, out item, out message);
                // With zero or several matches, data is left unset and count and message are
                // passed on; for example, a count of 2 gives count = 2 and no record. success is
                // not changed, so callers must read count. Exactly one match fills data and sets
                // count to 1.
                if (count == 0 || count > 1)
                {
                    response.count = count;
                    response.message = message;
                }
                else
                {
                    response.data = item;
                    response.count = 1;
                }
                return response;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
                return response;
            }
        }
        #endregion

        #region (四)支付方式查询  /CommonController/QueryPayWayWithType
        /// <summary>
        /// 获取支付方式信息列表
        /// </summary>
        /// <param name="data">条件集合</param>
        [HttpPost]
        public GridResponseDTO<PayWayDTO> QueryPayWayWithType([FromBody]JObject data)
        {
            GridResponseDTO<PayWayDTO> response = new GridResponseDTO<PayWayDTO>();
            try
            {
                #region 检验参数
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

                #endregion 检验参数

                // Same paging contract as QueryPayWay: rows is the page size, page is the page
                // number, and neither may be absent.
                int? pageSize = data["rows"].ToObject<int?>();      // 每页记录数
                int? pageIndex = data["page"].ToObject<int?>();     // 第几页
                string queryString = data["query"] == null ? "" : data["query"].ToObject<string>();
                // payFlag and jkFlag are optional filters that default to empty strings and travel
                // with the free-text query.
                string payFlag = data["payFlag"] == null ? "" : data["payFlag"].ToObject<string>();
                string jkFlag = data["jkFlag"] == null ? "" : data["jkFlag"].ToObject<string>();
                int totalCount;
                // No CZP row is appended here, so rows holds exactly what the typed query returned
                // and total matches that query.
                var items = ComAS.QueryPayWayWithType(queryString, payFlag, jkFlag, pageIndex, pageSize, out totalCount);
                if (items != null && items.Count > 0)
                {
                    response.rows.AddRange(items);
                }
                response.total = totalCount;
                return response;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
                return response;
            }
        }
        #endregion

        #region (五）获取支付方式维护 /CommonController/QueryPayWaySimple
        /// <summary>
        /// 查询支付方式
        /// </summary>
        /// <param name="data">查询条件</param>
        [HttpPost]
        public List<PayWayDTO> QueryPayWaySimple([FromBody]JObject data)
        {
            // This empty list is what the caller gets when anything throws, so a failure looks the
            // same as a query with no results.
            List<PayWayDTO> items = new List<PayWayDTO>();
            try
            {
                string type = "";
                List<PayWayDTO> additionalItems = null;
                List<string> ignoreIds = null;
                // Every key is optional. With no body, the query runs with type "" and with null
                // additionalItems and ignoreIds.
                if (data != null)
                {
                    if (data["type"] != null)
                    {
                        type = data["type"].ToObject<string>();
                    }
                    if (data["additionalItems"] != null)
                    {
                        // additionalItems and ignoreIds are deserialized whole. A shape that does
                        // not fit List<PayWayDTO> or List<string> throws, and the action then
                        // returns the empty list.
                        additionalItems = data["additionalItems"].ToObject<List<PayWayDTO>>();
                    }
                    if (data["ignoreIds"] != null)
                    {
                        ignoreIds = data["ignoreIds"].ToObject<List<string>>();
                    }
                }

                // The service list is returned as is, without a response wrapper, so there is no
                // success flag or message for the caller to inspect.
                var items0 = ComAS.QueryPayWaySimple(type, additionalItems, ignoreIds);

                return items0;
            }
            catch (Exception)
            {
                return items;
            }
        }
        #endregion

        #region (六)收费方式查询  /CommonController/QueryBranchCostWayById
        /// <summary>
        /// 根据指定编码查询收费方式
        /// </summary>
        /// <param name="data">参数对象</param>
        [HttpPost]
        public QueryOneResponseDTO<BranchCostDTO> QueryBranchCostWayById([FromBody]JObject data)
        {
            QueryOneResponseDTO<BranchCostDTO> response = new QueryOneResponseDTO<BranchCostDTO>();
            try
            {
                #region 检验参数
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

                // Same blank-id rule as for payment methods: the trimmed value must not be empty,
                // and a JSON null id ends in the catch.
                string id = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    response.success = false;
                    response.message = string.Format("请输入费用代码！");
                    return response;
                }
                #endregion 检验参数

                string message = "";
                BranchCostDTO item;
                // Same single-record pattern as QueryPayWayByIdWithType but without a type filter.
                // One match fills data; zero or several leave data unset and pass on the query's
                // count and message.
                int count = ComAS.QueryBranchCostWayById(id, out item, out message);
                if (count == 0 || count > 1)
                {
                    response.count = count;
                    response.message = message;
                }
                else
                {
                    response.data = item;
                    response.count = 1;
                }
                return response;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
                return response;
            }
        }
        #endregion

        #region (七) 收费方式查询  /CommonController/QueryBranchCostWay
        /// <summary>
        /// 收费方式查询
        /// </summary>
        /// <param name="data">条件集合</param>
        [HttpPost]
        public GridResponseDTO<BranchCostDTO> QueryBranchCostWay([FromBody]JObject data)
        {
            GridResponseDTO<BranchCostDTO> response = new GridResponseDTO<BranchCostDTO>();
            try
            {
                #region 检验参数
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
                #endregion 检验参数

                // rows and page must be present (checked above); query is optional and defaults to
                // an empty string.
                int? pageSize = data["rows"].ToObject<int?>();      // 每页记录数
                int? pageIndex = data["page"].ToObject<int?>();     // 第几页
                string queryString = data["query"] == null ? "" : data["query"].ToObject<string>();
                int totalCount;
                // total is the query's overall count for the filter, not the number of rows on
                // this page.
                var items = ComAS.QueryBranchCostWay(queryString, pageIndex, pageSize, out totalCount);
                if (items != null && items.Count > 0)
                {
                    response.rows.AddRange(items);
                }
                response.total = totalCount;
                return response;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
                return response;
            }
        }
        #endregion

        #region (八)使用费用查询  /CommonController/QueryCustomerCostWayById
        /// <summary>
        /// 根据指定编码查询使用费用
        /// </summary>
        /// <param name="data">参数对象</param>
        [HttpPost]
        public QueryOneResponseDTO<CustomerCostDTO> QueryCustomerCostWayById([FromBody]JObject data)
        {
            QueryOneResponseDTO<CustomerCostDTO> response = new QueryOneResponseDTO<CustomerCostDTO>();
            try
            {
                #region 检验参数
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

                // A whitespace-only code is rejected with a prompt to enter a charge code; a JSON
                // null code fails in Trim and is reported by the catch.
                string id = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    response.success = false;
                    response.message = string.Format("请输入费用代码！");
                    return response;
                }
                #endregion 检验参数

                string message = "";
                CustomerCostDTO item;
                // One match fills data with count 1. Zero or several keep data unset and copy the
                // query's count and message, leaving success as it was.
                int count = ComAS.QueryCustomerCostWayById(id, out item, out message);
                if (count == 0 || count > 1)
                {
                    response.count = count;
                    response.message = message;
                }
                else
                {
                    response.data = item;
                    response.count = 1;
                }
                return response;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
                return response;
            }
        }
        #endregion

        #region (九) 使用费用查询  /CommonController/QueryCustomerCostWay
        /// <summary>
        /// 使用费用查询
        /// </summary>
        /// <param name="data">条件集合</param>
        [HttpPost]
        public GridResponseDTO<CustomerCostDTO> QueryCustomerCostWay([FromBody]JObject data)
        {
            GridResponseDTO<CustomerCostDTO> response = new GridResponseDTO<CustomerCostDTO>();
            try
            {
                #region 检验参数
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
                #endregion 检验参数

                // Same required rows and page keys and optional query as the other grid actions.
                int? pageSize = data["rows"].ToObject<int?>();      // 每页记录数
                int? pageIndex = data["page"].ToObject<int?>();     // 第几页
                string queryString = data["query"] == null ? "" : data["query"].ToObject<string>();
                int totalCount;
                // The overall match count comes back through totalCount; rows is filled only when
                // the list is non-empty.
                var items = ComAS.QueryCustomerCostWay(queryString, pageIndex, pageSize, out totalCount);
                if (items != null && items.Count > 0)
                {
                    response.rows.AddRange(items);
                }
                response.total = totalCount;
                return response;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
                return response;
            }
        }
        #endregion

        #region 生成参数JSON字符串
        /// <summary>
        /// Copies each top-level property of the body into a dictionary keyed by property name and
        /// keeps the values as JTokens without converting them. Keys cannot clash, because a
        /// JObject holds each property name once.
        /// </summary>
        private Dictionary<string, JToken> CreateQueryParams(JObject data)
        {
            var qps = new Dictionary<string, JToken>();
            foreach (var p in data.Properties())
            {
                qps.Add(p.Name, p.Value);
            }
            return qps;
        }
        #endregion

        /// <summary>
        /// Writes one setting. Absent keys become empty strings, so the write branch also runs when
        /// a key is missing. Only an explicit JSON null, which ToObject&lt;string&gt; turns into
        /// null, reaches the else branch. The reply is {"result": true} after a write and {"false":
        /// true} otherwise. With no try/catch, a null body or a failing write surfaces as an HTTP
        /// error.
        /// </summary>
        [HttpPost]
        public JObject SetSystemSetting([FromBody]JObject data)
        {
            JObject result = new JObject();
            //获取变量Id和变量值
            string varId = data["sys_var_id"] == null ? string.Empty : data["sys_var_id"].ToObject<string>();
            string varVal = data["sys_var_value"] == null ? string.Empty : data["sys_var_value"].ToObject<string>();


            if (varId != null && varVal != null)
            {
                _sysSetting.SetSystemValByVarId(varId.ToString(), varVal,true);
                result.Add("result", true);

            }
            else
            {
                result.Add("false", true);
            }
            return result;
        }

        /// <summary>
        /// Reads several settings at once and maps each id to a boolean that is true only when the
        /// stored value is "1"; an unset setting falls back to "0" and reads false. For example,
        /// ids a and b with a = "1" and b unset give {"a": true, "b": false}. sys_var_id must be a
        /// JSON array of strings, or the conversion throws.
        /// </summary>
        [HttpPost]
        public JObject GetSystemSetting([FromBody]JObject data)
        {
            JObject result = new JObject();
            //获取多个变量Id
            List<string> varIds = data["sys_var_id"] == null ? new List<string>() : data["sys_var_id"].ToObject<List<string>>();
            //判断非空
            if (varIds != null && varIds.Count > 0)
            {
                // JObject.Add throws when a name is already present, so a repeated id in the list
                // fails the whole request; nothing here catches it.
                foreach (var varId in varIds)
                {
                    var isEnabled = _sysSetting.GetSystemValByVarId(varId, "0",true);
                    result.Add(varId, JToken.FromObject(isEnabled == "1"));
                }
            }
            return result;
        }

        /// <summary>
        /// 获取系统设置
        /// </summary>
        /// <param name="sys_var_id"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        [HttpGet]
        public JObject GetSystemSetting(string sys_var_id, string defaultVal = "1")
        {
            // This GET overload takes the id from the query string and defaults to "1", so an
            // unset setting reads as enabled here but as disabled in the POST overload. The reply
            // is a single {"res": bool} object.
            var isEnabled = _sysSetting.GetSystemValByVarId(sys_var_id, defaultVal, true);
            var result = new { res = isEnabled == "1" };

            return JObject.FromObject(result);
        }

        /// <summary>
        /// 获取供应商管理地域
        /// </summary>
        /// <param name="data">条件集合</param>
        [HttpPost]
        public GridResponseDTO<SupplyAreaDTO> QueryGridCustomerAreas([FromBody]JObject data)
        {
            GridResponseDTO<SupplyAreaDTO> response = new GridResponseDTO<SupplyAreaDTO>();
            try
            {
                #region 检验参数
                // Unlike the other grid actions, only the body itself is required here; rows,
                // page, loadAll, query and pid are all optional.
                if (data == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "data");
                    return response;
                }
                // A request whose page value prints as "2" returns the fresh response at once with
                // no rows, before any query runs. Every other page value goes through to the
                // lookup.
                if (data["page"] != null && data["page"].ToString() == "2")
                {
                    return response;
                }
                #endregion 检验参数
                // Missing rows or page fall back to null rather than failing validation.
                int? pageSize = data["rows"] != null ? data["rows"].ToObject<int?>() : null;      // 每页记录数
                int? pageIndex = data["page"] != null ? data["page"].ToObject<int?>() : null;     // 第几页
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;  // 表示不分页，导出
                // loadAll clears both paging values so the query returns every match, as for an
                // export.
                if (loadAll)
                {
                    pageSize = null;
                    pageIndex = null;
                }
                string queryString = data["query"] == null ? "" : data["query"].ToObject<string>();
                //供应商id
                var pid = data["pid"] != null ? data["pid"].ToObject<string>() : "";
                // pid is the supplier filter and is empty when absent; it goes first, ahead of the
                // free-text query and the paging values.
                int totalCount = 0;
                var items = ComAS.QueryCustomerAreas(pid, queryString, pageIndex, pageSize, out totalCount);
                // With loadAll, the number of rows actually returned replaces the query's total;
                // for example, 37 rows loaded gives total 37.
                if (loadAll)
                {
                    totalCount = items.Count;
                }
                if (items != null && items.Count > 0)
                {
                    response.rows.AddRange(items);
                }
                response.total = totalCount;
                return response;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
                return response;
            }
        }

        /// <summary>
        /// 仅供调试使用
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public JObject GetOriginalSystemSetting([FromBody]JObject data)
        {
            // Returns raw setting values as strings, not as booleans. A null body throws, because
            // there is no try/catch.
            JObject result = new JObject();
            //获取多个变量Id
            List<string> varIds = data["sys_var_id"] == null ? new List<string>() : data["sys_var_id"].ToObject<List<string>>();
            //判断非空
            if (varIds != null && varIds.Count > 0)
            {
                // For each id, the entries under "Model_" + id and "Model_Item_" + id are removed
                // from a new Cache instance before the read. The value is then read with a null
                // default, so an unset setting stays distinct from any stored text.
                var cache = new Cache();
                foreach (var varId in varIds)
                {
                    cache.Remove("Model_" + varId);
                    cache.Remove("Model_Item_" + varId);
                    var res = _sysSetting.GetSystemValByVarId(varId, null,true);
                    // A null result is added as a null property; any other value is stored as its
                    // string. A repeated id throws in Add, as in GetSystemSetting.
                    if (res == null)
                    {
                        result.Add(varId, null);
                    }
                    else
                    {
                        result.Add(varId, JToken.FromObject(res));
                    }
                }
            }
            return result;
        }


        #region  货号查询 /CommonController/LoadSelectItems
        /// <summary>
        /// 货号查询
        /// </summary>
        /// <param name="data">条件集合</param>
        [HttpPost]
        public virtual GridResponseDTO<ItemDTO> LoadSelectItems([FromBody]JObject data)
        {
            GridResponseDTO<ItemDTO> response = new GridResponseDTO<ItemDTO>();
            try
            {
                #region 检验参数
                if (data == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "data");
                    return response;
                }
                // All five keys are required here: rows, page, id, which serves as the free-text
                // query, and type.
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
                if (data["id"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "id");
                    return response;
                }
                if (data["type"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "type");
                    return response;
                }
                #endregion 检验参数

                int? pageSize = data["rows"].ToObject<int?>();      // 每页记录数
                int? pageIndex = data["page"].ToObject<int?>();     // 第几页
                // loadAll overrides the required paging values with null so every matching item is
                // returned.
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;  // 表示不分页，导出
                if (loadAll)
                {
                    pageSize = null;
                    pageIndex = null;
                }
                string queryString = data["id"].ToObject<string>();
                string type = data["type"].ToObject<string>();

                int totalCount = 0;

                var queryParams = new Dictionary<string, string>();
                queryParams.Add("CurrentBranchNo", CurrentBranchNo);
                queryParams.Add("IsBranchLeague", GlobalContext.Gvar.IsBranchLeague.ToString());
                queryParams.Add("BranchHeader", GlobalContext.Gvar.BranchHeader);
                queryParams.Add("TradeType", this.CurrentBranchTradeType);
                queryParams.Add("OperId", this.CurrentOperId);
                queryParams.Add("IsSupVisible", CurrentBranchSupVisible.ToString());
                // qps is built from the whole body by CreateQueryParamDic and passed together with
                // the type, the id text, and the current operator and branch.
                Dictionary<string, object> qps = CreateQueryParamDic(data);

                var items = ComAS.LoadSelectItems(type, queryString, qps, CurrentOperId, CurrentBranchNo, pageIndex, pageSize, out totalCount);
                // With loadAll, total becomes the number of items returned, e.g. 120 items gives
                // total 120.
                if (loadAll)
                {
                    totalCount = items.Count;
                }
                // total is set only when rows were found, so an empty result keeps the response's
                // initial total.
                if (items != null && items.Count > 0)
                {
                    response.rows.AddRange(items);
                    response.total = totalCount;

                }
                return response;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
                return response;
            }
        }
        #endregion

        #region 通过id转参照
        /// <summary>
        /// 根据toolBar传入的条件加载列表并进行客户端参照转单
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public virtual QueryOneResponseDTO<ItemDTO> LoadSelectItemById([FromBody]JObject data)
        {
            QueryOneResponseDTO<ItemDTO> response = new QueryOneResponseDTO<ItemDTO>();
            try
            {
                #region 检验参数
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
                // The trimmed id must be non-empty, but the untrimmed id is what is used for the
                // lookup and the not-found message below.
                string id = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    response.success = false;
                    response.message = string.Format("请输入货号！", id);
                    return response;
                }
                #endregion 检验参数

                // Paging is left null so the lookup is not cut to one page and every match is
                // counted.
                int? pageSize = null;      // 每页记录数
                int? pageIndex = null;     // 第几页
                int totalCount;
                var qps = CreateQueryParamDic(data);
                // An itemNo taken from the body is kept when it is a non-empty value. If it is
                // absent it is added from id, and if it is null or empty it is replaced by id; for
                // example, {id: "A1", itemNo: ""} looks up A1.
                if (!qps.Keys.Contains("itemNo"))
                {
                    qps.Add("itemNo", id);
                }
                else if (string.IsNullOrEmpty((dynamic)qps["itemNo"]))
                {
                    qps["itemNo"] = id;
                }
                // This overload of LoadSelectItems takes no type or text, only the parameter
                // dictionary with the operator and branch.
                var items = ComAS.LoadSelectItems(qps, CurrentOperId, CurrentBranchNo, pageIndex, pageSize, out totalCount);
                // Exactly one match fills data with count 1. Several matches leave data null and
                // report how many were found. None gives count 0 and a not-found message naming
                // the id.
                if (items != null && items.Count > 0)
                {
                    if (items.Count > 1)
                    {
                        response.data = null;
                        response.count = items.Count;
                    }
                    else
                    {
                        response.data = items[0];
                        response.count = items.Count;
                    }
                }
                else
                {
                    response.data = null;
                    response.count = 0;
                    response.message = string.Format("货号【{0}】不存在！", id);
                }
                return response;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
                return response;
            }
        }
        #endregion


        #region (一)业务类型参照
        /// <summary>
        /// 获取业务类型维护
        /// </summary>
        /// <param name="data">条件集合</param>
        [HttpPost]
        public QueryOneResponseDTO<TransTypeDTO> QueryTransTypeById([FromBody]JObject data)
        {
            QueryOneResponseDTO<TransTypeDTO> response = new QueryOneResponseDTO<TransTypeDTO>();
            try
            {
                #region 检验参数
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
                // The id is trimmed only for the emptiness test; the raw value is what is passed
                // to the lookup and echoed in the not-found message.
                string id = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    response.success = false;
                    response.message = string.Format("请输入业务类型编码！", id);
                    return response;
                }
                #endregion 检验参数

                // The lookup returns a list rather than a count. The branches below map it the
                // same way as LoadSelectItemById: one match fills data, several give only their
                // count, and none gives count 0 with a not-found message.
                var items = ComAS.QueryTransTypeById(id);

                if (items != null && items.Count > 0)
                {
                    if (items.Count > 1)
                    {
                        response.data = null;
                        response.count = items.Count;
                    }
                    else
                    {
                        response.data = items[0];
                        response.count = items.Count;
                    }
                }
                else
                {
                    response.data = null;
                    response.count = 0;
                    response.message = string.Format("业务类型【{0}】不存在！", id);
                }
                return response;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
                return response;
            }
        }
        #endregion
    }
}
