/*
 * Exposes HTTP POST endpoints that read a JSON body, check it for required keys, pass the
 * extracted values to the ComAS service (or to a fixed in-memory list) and wrap the result in
 * grid, single-item or list response objects. Every endpoint follows the same path. A missing key
 * ends the call early with success false and a formatted ArgNull message. Optional keys fall back
 * to empty strings or defaults. Any thrown exception is caught and becomes success false with the
 * exception text. Paged endpoints share one convention: loadAll clears page and rows so the
 * service is asked for everything, and the total is then recounted from the returned list. Caller
 * context comes from inherited members such as CurrentBranchNo, CurrentOperId, IsAreaLogin and
 * CurrentAreaNo, which are passed to the service directly or packed into a tradeParams dictionary.
 */
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Admin.Implement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace JalviNo.CalteNo.WebApi.Common
{
    /// <summary>
    /// 通用服务接口类
    /// </summary>
    public partial class CommonController : BaseController
    {
        #region 订单状态接口
        /// <summary>
        /// 查询条件列表接口
        /// </summary>
        /// <param name="data">请求参数</param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<OrderStatusDTO> QueryOrderStatus([FromBody]JObject data)
        {
            // The response is created before any validation so that every early return and the
            // catch block fill the same object; the client always receives a response body rather
            // than an exception.
            GridResponseDTO<OrderStatusDTO> response = new GridResponseDTO<OrderStatusDTO>();
            try
            {
                // Keys are checked only for presence and in a fixed order, so the first missing
                // one among data, rows, page, tradeType, filterTradeType and clsNo is the one
                // named in the message. A key that is present but holds JSON null passes these
                // checks.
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

                //扩展  单据类型 传参  tradeType   filterTradeType 
                if (data["tradeType"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "tradeType");
                    return response;
                }
                if (data["filterTradeType"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "filterTradeType");
                    return response;
                }
                if (data["clsNo"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "clsNo");
                    return response;
                }

                // The status list is fixed in code, not loaded from the service. Its five entries,
                // with string ids "0" to "4", are the whole set the query can filter.
                List<OrderStatusDTO> source = new List<OrderStatusDTO>() {
                        new OrderStatusDTO(){ id="0", name="待处理"},
                        new OrderStatusDTO(){ id="1" ,name="全部发货"},
                        new OrderStatusDTO(){ id="2" ,name="部分发货"},
                        new OrderStatusDTO(){ id="3" ,name="部分收货"},
                        new OrderStatusDTO(){ id="4" ,name="全部收货"}};
                // loadAll defaults to false when absent. A value that cannot convert to bool
                // throws, and the catch block reports it.
                bool isLoadAll = (data["loadAll"] != null) ? data["loadAll"].ToObject<bool>() : false;
                // A missing query becomes an empty string, which the whitespace test below treats
                // as no filter.
                string query = (data["query"] == null) ? "" : data["query"].ToObject<string>();

                int total = 0;
                List<OrderStatusDTO> dbList = new List<OrderStatusDTO>();
                if (string.IsNullOrWhiteSpace(query))
                    dbList = source;
                else
                {
                    // The filter is a case-sensitive substring match on either id or name. For
                    // example, query "发货" keeps ids "1" and "2". Query "1" keeps only id "1",
                    // because no name contains that digit.
                    dbList = source.Where(u => u.id.Contains(query) || u.name.Contains(query)).ToList();
                }
                // total is set to the filtered count only when loadAll is true; otherwise it stays
                // 0 while rows still carries the filtered entries. With query "发货" and no loadAll,
                // the client gets two rows and total 0.
                if (isLoadAll)
                {
                    total = dbList.Count;
                }
                response.rows.AddRange(dbList);
                response.total = total;
            }
            catch (Exception ex)
            {
                // Any conversion or filtering exception ends here. success becomes false and
                // message carries the raw exception text.
                response.success = false;
                response.message = ex.Message;
            }
            return response;
        }
        #endregion


        #region 仓库 供应商 盘点批号 信息接口

        #region 仓库信息
        /// <summary>
        /// 不受权限限制  查询仓库信息接口
        /// </summary>
        /// <param name="data">请求参数</param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<BranchDTO> QueryBranchesNotlimited([FromBody]JObject data)
        {
            GridResponseDTO<BranchDTO> response = new GridResponseDTO<BranchDTO>();
            try
            {
                // Same presence checks, in the same order, as the order status endpoint, so a
                // client that satisfies one satisfies the other.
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

                //扩展  单据类型 传参  tradeType   filterTradeType 
                if (data["tradeType"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "tradeType");
                    return response;
                }
                if (data["filterTradeType"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "filterTradeType");
                    return response;
                }
                if (data["clsNo"] == null)
                {
                    response.success = false;
                    response.message = string.Format(Message.ArgNull, "clsNo");
                    return response;
                }

                // rows and page are read as nullable ints, so a JSON null yields null instead of
                // failing. A non-numeric value throws into the catch block.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool isLoadAll = (data["loadAll"] != null) ? data["loadAll"].ToObject<bool>() : false;
                // With loadAll true, both paging values are cleared before the service call. This
                // is how the service is asked for the unpaged result.
                if (isLoadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = (data["query"] == null) ? "" : data["query"].ToObject<string>();
                //单据类型 处理
                string tradeType = (data["tradeType"] == null) ? "" : data["tradeType"].ToObject<string>();
                string filterTradeType = (data["filterTradeType"] == null) ? "" : data["filterTradeType"].ToObject<string>();

                string clsNo = (data["clsNo"] == null) ? "" : data["clsNo"].ToObject<string>();

                int total = 0;
                List<BranchDTO> dbList = new List<BranchDTO>();
                // The service receives the caller's branch, area login flag and area number
                // together with the class, both trade type filters, the query and paging. It
                // reports its match count through total.
                dbList = this.ComAS.QueryBranchesNotlimited(CurrentBranchNo, IsAreaLogin, CurrentAreaNo, clsNo, tradeType, filterTradeType, query, page, rows, out total);
                // In load-all mode, the total sent to the client is the number of rows actually
                // returned, which overrides the service's out value.
                if (isLoadAll)
                {
                    total = dbList.Count;
                }
                // Rows are appended only for a non-empty list; otherwise response.rows keeps
                // whatever the DTO was constructed with.
                if (dbList != null && dbList.Count > 0)
                {
                    response.rows.AddRange(dbList);
                }
                response.total = total;
            }
            catch (Exception ex)
            {
                // Service and conversion exceptions both land here and become success false with
                // the exception message.
                response.success = false;
                response.message = ex.Message;
            }
            return response;
        }
        #endregion

        #region 供应商信息
        /// <summary>
        /// 按id查询指定供应商信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<SupplyDTO> QuerySupplyById([FromBody]JObject data)
        {
            QueryOneResponseDTO<SupplyDTO> response = new QueryOneResponseDTO<SupplyDTO>();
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
                // The id is read into branch_no and is trimmed only for the emptiness check. The
                // untrimmed value is what goes to the service, so " S01 " passes validation and is
                // sent with its spaces. A whitespace-only id gets the supplier-code prompt.
                string branch_no = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(branch_no.Trim()))
                {
                    response.success = false;
                    response.message = string.Format("请输入供应商编码！");
                    return response;
                }
                SupplyDTO dbInfo = new SupplyDTO();
                string message = "";
                // tradeParams combines the caller's branch, trade type, operator id and supplier
                // visibility with global flags read from Gvar. Every value is converted to a
                // string, and the service receives them under these exact key names.
                Dictionary<string, string> tradeParams = new Dictionary<string, string>();
                tradeParams.Add("branch_no", CurrentBranchNo);
                tradeParams.Add("IsBranchLeague", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.IsBranchLeague.ToString());
                tradeParams.Add("IsAreaOper", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.IsAreaOper.ToString());
                tradeParams.Add("BranchAearNo", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.CBranchAearNo);
                tradeParams.Add("BranchHeader", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.BranchHeader);
                tradeParams.Add("TradeType", CurrentBranchTradeType);
                tradeParams.Add("OperId", CurrentOperId);
                tradeParams.Add("IsSupVisible", CurrentBranchSupVisible.ToString());

                //调用供应商信息服务
                int rsCount = ComAS.QuerySupplyById(branch_no, CurrentBranchNo, ref dbInfo, ref message, tradeParams);
                // The service returns a match count and fills dbInfo and message by reference.
                // Only a count that is neither 0 nor above 1 publishes the record with count 1.
                // For 0 or several matches, the count and the service message are returned without
                // data, and success is not changed here, so clients must check count.
                if (rsCount == 0 || rsCount > 1)
                {
                    response.count = rsCount;
                    response.message = message;
                }
                else
                {
                    response.data = dbInfo;
                    response.count = 1;
                }
            }
            catch (Exception ex)
            {
                // A failure from the service or from reading the id replaces any earlier message
                // with the exception text.
                response.success = false;
                response.message = ex.Message;
            }
            return response;
        }


        /// <summary>
        /// 按id查询指定供应商信息 开启 结汇过程 参数 “带结汇”,"是否已结汇”
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<SupplyDTO> QueryBalanceSupplyById([FromBody]JObject data)
        {
            QueryOneResponseDTO<SupplyDTO> response = new QueryOneResponseDTO<SupplyDTO>();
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
                // Same id handling as QuerySupplyById: the trimmed value decides emptiness, and
                // the untrimmed value is sent.
                string branch_no = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(branch_no.Trim()))
                {
                    response.success = false;
                    response.message = string.Format("请输入供应商编码！");
                    return response;
                }
                SupplyDTO dbInfo = new SupplyDTO();
                string message = "";
                // balanceFlag and saleWay are optional and default to empty strings. They go
                // straight to the service with the supplier code and current branch; this lookup
                // builds no tradeParams dictionary.
                string balanceFlag = (data["balanceFlag"] == null) ? "" : data["balanceFlag"].ToObject<string>();
                string saleWay = (data["saleWay"] == null) ? "" : data["saleWay"].ToObject<string>();
                //调用供应商信息服务
                int rsCount = ComAS.QueryBalanceSupplyById(branch_no, saleWay, balanceFlag, CurrentBranchNo, ref dbInfo, ref message);
                // Same count rule as QuerySupplyById: data is filled only for a single match, and
                // any other count returns the service message instead.
                if (rsCount == 0 || rsCount > 1)
                {
                    response.count = rsCount;
                    response.message = message;
                }
                else
                {
                    response.data = dbInfo;
                    response.count = 1;
                }
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// 按id查询指定供应商信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<SupplyCustomerDTO> QuerySupplyCustomerById([FromBody]JObject data)
        {
            QueryOneResponseDTO<SupplyCustomerDTO> response = new QueryOneResponseDTO<SupplyCustomerDTO>();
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
                // Validation matches the supplier lookups, including the message that asks for a
                // supplier code.
                string branch_no = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(branch_no.Trim()))
                {
                    response.success = false;
                    response.message = string.Format("请输入供应商编码！");
                    return response;
                }
                SupplyCustomerDTO dbInfo = new SupplyCustomerDTO();
                string message = "";

                //调用供应商信息服务
                int rsCount = ComAS.QuerySupplyCustomerById(branch_no, ref dbInfo, ref message);
                // The service call receives only the code and no branch or operator context. The
                // single-match rule for data is the same as in the other by-id lookups.
                if (rsCount == 0 || rsCount > 1)
                {
                    response.count = rsCount;
                    response.message = message;
                }
                else
                {
                    response.data = dbInfo;
                    response.count = 1;
                }
            }
            catch (Exception ex)
            {
                // Exceptions become a failed response carrying the exception message.
                response.success = false;
                response.message = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// 查询供应商列表接口
        /// </summary>
        /// <param name="data">请求参数</param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<SupplyDTO> QuerySupplies([FromBody]JObject data)
        {
            GridResponseDTO<SupplyDTO> response = new GridResponseDTO<SupplyDTO>();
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
                // Paging values are nullable ints read after the presence checks; loadAll then
                // clears them so the service returns every match.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool isLoadAll = (data["loadAll"] != null) ? data["loadAll"].ToObject<bool>() : false;
                if (isLoadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = (data["query"] == null) ? "" : data["query"].ToObject<string>();
                // clsNo and query default to empty strings when absent and are passed to the
                // service as given.
                string clsNo = (data["clsNo"] == null) ? "" : data["clsNo"].ToObject<string>();
                //往来单位状态查询参数  null 全部；0 停用；1 正常
                string status = (data["status"] == null) ? "" : data["status"].ToObject<string>();
                // The same tradeParams set as in QuerySupplyById is built, so both supplier
                // endpoints send the service identical caller context.
                Dictionary<string, string> tradeParams = new Dictionary<string, string>();
                tradeParams.Add("branch_no", CurrentBranchNo);
                tradeParams.Add("IsBranchLeague", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.IsBranchLeague.ToString());
                tradeParams.Add("IsAreaOper", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.IsAreaOper.ToString());
                tradeParams.Add("BranchAearNo", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.CBranchAearNo);
                tradeParams.Add("BranchHeader", JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.BranchHeader);
                tradeParams.Add("TradeType", CurrentBranchTradeType);
                tradeParams.Add("OperId", CurrentOperId);
                tradeParams.Add("IsSupVisible", CurrentBranchSupVisible.ToString());

                int total = 0;
                //调用服务查询供应商列表                
                List<SupplyDTO> dbList = this.ComAS.QuerySupplies(clsNo, query, page, rows, status, CurrentBranchNo, out total, tradeParams);
                // status is passed as a string and is empty when absent. In load-all mode, total
                // becomes the returned count, as in the other list endpoints.
                if (isLoadAll)
                {
                    total = dbList.Count;
                }
                // A null or empty result leaves rows untouched, and total is still copied to the
                // response.
                if (dbList != null && dbList.Count > 0)
                {
                    response.rows.AddRange(dbList);
                }
                response.total = total;
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
            }
            return response;
        }


        /// <summary>
        /// 查询供应商列表接口 结汇过程参数 “带结汇”,"是否已结汇”
        /// </summary>
        /// <param name="data">请求参数</param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<SupplyDTO> QueryBalanceSupplies([FromBody]JObject data)
        {
            GridResponseDTO<SupplyDTO> response = new GridResponseDTO<SupplyDTO>();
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

                // Paging and loadAll follow the shared convention: with loadAll true, page and
                // rows become null before the call.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool isLoadAll = (data["loadAll"] != null) ? data["loadAll"].ToObject<bool>() : false;
                if (isLoadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = (data["query"] == null) ? "" : data["query"].ToObject<string>();
                string clsNo = (data["clsNo"] == null) ? "" : data["clsNo"].ToObject<string>();
                // balanceFlag and saleWay default to empty strings and go to the service with
                // class, query, current branch and paging. There is no status filter and no
                // tradeParams here.
                string balanceFlag = (data["balanceFlag"] == null) ? "" : data["balanceFlag"].ToObject<string>();
                string saleWay = (data["saleWay"] == null) ? "" : data["saleWay"].ToObject<string>();
                int total = 0;
                //调用服务查询其他厂商              
                List<SupplyDTO> dbList = this.ComAS.QueryBalanceSupplies(clsNo, saleWay, query, balanceFlag, CurrentBranchNo, page, rows, out total);
                // In load-all mode, total is replaced by the number of returned rows.
                if (isLoadAll)
                {
                    total = dbList.Count;
                }
                if (dbList != null && dbList.Count > 0)
                {
                    response.rows.AddRange(dbList);
                }
                response.total = total;
            }
            catch (Exception ex)
            {
                // Any exception becomes success false with its message.
                response.success = false;
                response.message = ex.Message;
            }
            return response;

        }

        /// <summary>
        /// A paged customer-and-supplier list that requires rows and page, accepts optional
        /// loadAll, query and clsNo, and calls the service without branch or operator context. Rows
        /// and total follow the same rules as QuerySupplies.
        /// </summary>
        public GridResponseDTO<SupplyCustomerDTO> QuerySuppliesCustomers([FromBody]JObject data)
        {
            GridResponseDTO<SupplyCustomerDTO> response = new GridResponseDTO<SupplyCustomerDTO>();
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
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool isLoadAll = (data["loadAll"] != null) ? data["loadAll"].ToObject<bool>() : false;
                if (isLoadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = (data["query"] == null) ? "" : data["query"].ToObject<string>();
                string clsNo = (data["clsNo"] == null) ? "" : data["clsNo"].ToObject<string>();

                int total = 0;
                //调用服务查询其他厂商              
                List<SupplyCustomerDTO> dbList = this.ComAS.QuerySuppliesCustomers(clsNo, query, page, rows, out total);
                if (isLoadAll)
                {
                    // With loadAll set, the client sees the returned row count as total.
                    total = dbList.Count;
                }
                if (dbList != null && dbList.Count > 0)
                {
                    response.rows.AddRange(dbList);
                }
                response.total = total;
            }
            catch (Exception ex)
            {
                // Exceptions become a failed response with the exception message.
                response.success = false;
                response.message = ex.Message;
            }
            return response;
        }
        #endregion


        /// <summary>
        /// 查询盘点批号列表接口
        /// </summary>
        /// <param name="data">查询参数</param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<CheckNoDTO> QueryCheckNos([FromBody]JObject data)
        {
            GridResponseDTO<CheckNoDTO> response = new GridResponseDTO<CheckNoDTO>();
            try
            {
                #region 参数验证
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
                // rows and page are nullable, and loadAll clears them so the service is asked for
                // all matches.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool isLoadAll = (data["loadAll"] != null) ? data["loadAll"].ToObject<bool>() : false;
                if (isLoadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = (data["query"] == null) ? "" : data["query"].ToObject<string>();
                //兼容采购报价单 -1  全部,0非   1 是
                string chainStoreType = (data["chainStoreType"] == null) ? "-1" : data["chainStoreType"].ToObject<string>();

                int total = 0;
                //可见机构参数List<string> branches, string query, int? page, int? pageSize, out int total
                List<string> vBranches = this.GrantBranches(CurrentOperId, CurrentBranchNo, IsAreaLogin, CurrentAreaNo, chainStoreType);
                // vBranches is the visible-branch list built by GrantBranches from the operator,
                // current branch, area login flag, area number and chainStoreType. chainStoreType
                // is "-1" when absent. Both check-number queries below are limited to these
                // branches.
                List<CheckNoDTO> dbList = null;
                #region 盘点批号，总仓可见旗下子仓的盘点批号
                // The setting value is compared with "1"; any other returned value keeps the
                // ordinary path.
                bool isPDorZCbyHead = _sysSetting.GetSystemValByVarId("isPDorZCbyHead", "0", true) == "1" ? true : false;
                // The alternative QueryCheckNosNew is used only when the setting is on and the
                // current branch number is exactly "0000". Both calls take the same visible
                // branches, query and paging.
                if (isPDorZCbyHead && CurrentBranchNo == "0000")
                {
                    dbList = this.ComAS.QueryCheckNosNew(vBranches, query, page, rows, out total);
                }
                else
                {
                    dbList = this.ComAS.QueryCheckNos(vBranches, query, page, rows, out total);
                }
                #endregion
                // Load-all again reports the returned row count as total.
                if (isLoadAll)
                {
                    total = dbList.Count;
                }
                // Rows are added only for a non-empty result.
                if (dbList != null && dbList.Count > 0)
                {
                    response.rows.AddRange(dbList);
                }
                response.total = total;
            }
            catch (Exception ex)
            {
                // Exceptions from GrantBranches, the setting lookup or the service all end here.
                response.success = false;
                response.message = ex.Message;
            }
            return response;
        }

        /// <summary>
        ///  盘点编码，盘点名称，备注三个模糊查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryListResponseDTO<CheckNoDTO> MQueryCheckNos([FromBody]JObject data)
        {
            // The results go into response.data as a plain list, and this endpoint writes no
            // total.
            QueryListResponseDTO<CheckNoDTO> response = new QueryListResponseDTO<CheckNoDTO>();
            try
            {
                #region 参数验证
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
                // Paging is read the same way as in QueryCheckNos, and loadAll clears it.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool isLoadAll = (data["loadAll"] != null) ? data["loadAll"].ToObject<bool>() : false;
                if (isLoadAll)
                {
                    rows = null;
                    page = null;
                }
                string query = (data["query"] == null) ? "" : data["query"].ToObject<string>();
                //兼容采购报价单 -1  全部,0非   1 是
                string chainStoreType = (data["chainStoreType"] == null) ? "-1" : data["chainStoreType"].ToObject<string>();

                int total = 0;
                //可见机构参数List<string> branches, string query, int? page, int? pageSize, out int total
                List<string> vBranches = this.GrantBranches(CurrentOperId, CurrentBranchNo, IsAreaLogin, CurrentAreaNo, chainStoreType);
                // MQueryCheckNos always runs first. When the head-branch setting is on and the
                // branch number is "0000", its list and total are replaced by QueryCheckNosNew, so
                // in that case the fuzzy search result is not returned.
                List<CheckNoDTO> dbList = this.ComAS.MQueryCheckNos(vBranches, query, page, rows, out total);
                // The setting is read through a SysSettingService instance created in this method,
                // then compared with "1" as in QueryCheckNos.
                SysSettingService _sysSetting = new SysSettingService();
                bool isPDorZCbyHead = _sysSetting.GetSystemValByVarId("isPDorZCbyHead", "0", true) == "1" ? true : false;
                if (isPDorZCbyHead && CurrentBranchNo == "0000")
                {
                    dbList = this.ComAS.QueryCheckNosNew(vBranches, query, page, rows, out total);
                }

                // A null or empty list leaves data unchanged, and the response still reports
                // success as initialized.
                if (dbList != null && dbList.Count > 0)
                {
                    response.data.AddRange(dbList);
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes success false with its message.
                response.success = false;
                response.message = ex.Message;
            }
            return response;
        }


        /// <summary>
        /// 按id查询指定盘点批号(接口)
        /// </summary>
        /// <param name="data">查询参数</param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<CheckNoDTO> QueryCheckNoById([FromBody]JObject data)
        {
            QueryOneResponseDTO<CheckNoDTO> response = new QueryOneResponseDTO<CheckNoDTO>();
            try
            {
                #region 参数验证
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
                #endregion

                //获取参数
                //{"id":"201507071999001","page":1,"rows":30}
                string id = (data["id"] == null) ? "" : data["id"].ToObject<string>();


                // The service returns a list for the id. A present but empty id is not rejected
                // here and is passed on as given.
                List<CheckNoDTO> dbError = new List<CheckNoDTO>();
                dbError = this.ComAS.QueryCheckNoById(id);
                // Only the first element is published, with count 1, even if the list holds
                // several entries. A null or empty list gives count 0 and a not-found message
                // while success stays as initialized.
                if (dbError != null && dbError.Count > 0)
                {
                    response.data = dbError.FirstOrDefault();
                    response.count = 1;
                }
                else
                {
                    response.count = 0;
                    response.message = "盘点批号不存在！";
                }
            }
            catch (Exception ex)
            {
                // A failure in the lookup becomes success false with the exception text, and no
                // data is set.
                response.success = false;
                response.message = ex.Message;
            }
            return response;
        }
        #endregion

    }
}
