/*
 * Serves HTTP POST lookups for service sheets, supply areas, customers, balance customers,
 * customer areas, base codes, service projects and visit subjects. Each endpoint reads its fields
 * from a Newtonsoft JObject body, rejects missing required fields, and adds the logged-in
 * operator, branch, area and trade-type context where the lookup needs it. It passes these to
 * ComAS and wraps the result in a grid, tree or single-item response object. Every endpoint
 * catches any exception and reports it as success=false with the exception text, so callers always
 * receive a response body rather than an HTTP error. GrantBranches, a private helper, resolves
 * which branch codes an operator may see.
 */
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.Application.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

namespace JalviNo.CalteNo.WebApi.Common
{
    public partial class CommonController : BaseController
    {

        #region 报表-服务单（报表权限-接口）
        /// <summary>
        /// 报表-服务单（报表权限-接口）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<CheckNoDTO> RptPDSheetAnalysisQueryCheckNos([FromBody]JObject data)
        {
            // The result is created before the try so that the early validation returns, the
            // normal path and the catch block all fill in and return the same instance. This file
            // only ever sets success to false; its true value must come from GridResponseDTO
            // itself.
            GridResponseDTO<CheckNoDTO> result = new GridResponseDTO<CheckNoDTO>();

            try
            {
                // The body, rows and page are required, and each missing one ends the request with
                // the ArgNull message naming that field. Sort, order, loadAll, query and
                // typeStatus are optional and get defaults below.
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

                // The null checks above only catch absent keys; a key sent as JSON null passes
                // them, and ToObject<int?> then yields null. So {"rows":null,"page":null} reaches
                // the service with null paging just as loadAll would.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                // Without sort or order fields the list is sorted by sheet_no in descending order,
                // e.g. {"rows":20,"page":1} queries with sort="sheet_no", order="desc".
                string sort = data["sort"] == null ? "sheet_no" : data["sort"].ToObject<string>();
                string order = data["order"] == null ? "desc" : data["order"].ToObject<string>();
                bool loadAll = data["loadAll"] == null ? false : data["loadAll"].ToObject<bool>();

                // loadAll clears both paging values, so {"rows":20,"page":3,"loadAll":true}
                // reaches the service as page=null, rows=null. What null paging returns is decided
                // by ComAS.
                rows = loadAll ? null : rows;
                page = loadAll ? null : page;
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();

                // typeStatus only decides which ComAS overload is called below; it is not
                // validated here.
                string typeStatus = data["typeStatus"] == null ? "" : data["typeStatus"].ToObject<string>();
                
                //门店交易类型
                var branctradeType = CurrentBranchTradeType;

                int total = 0;

                // The branch scope always comes from the login context, never from the request
                // body, so a client cannot ask for another branch's sheets through this endpoint.
                string branchCode = CurrentBranchNo;

                //处理可以显示的数据
                List<CheckNoDTO> list = new List<CheckNoDTO>();
                // A non-empty typeStatus selects the overload that takes it as an extra argument,
                // and an absent or empty one selects the overload without it. Both receive the
                // same login scope (area flag, area number, branch, trade type), query, paging and
                // sort.
                if (typeStatus != "" && !string.IsNullOrEmpty(typeStatus))
                {
                    list = ComAS.RptPDSheetAnalysisQueryCheckNos(IsAreaLogin, CurrentAreaNo, branchCode,
                                branctradeType, query, typeStatus, page, rows, sort, order, out total);
                }
                else
                {
                    list = ComAS.RptPDSheetAnalysisQueryCheckNos(IsAreaLogin, CurrentAreaNo, branchCode,
                                 branctradeType, query, page, rows, sort, order, out total);
                }

                // When everything was loaded, total is replaced by the number of rows actually
                // returned. For example, 57 rows loaded gives total=57 whatever the service wrote
                // to its out parameter, so the grid's count matches the rows sent.
                if (loadAll)
                {
                    total = list.Count;
                }
                // Rows are appended to the response's own collection only when there are any. A
                // null or empty list leaves rows as GridResponseDTO created them, and total is
                // still written.
                if (list != null && list.Count > 0)
                {
                    result.rows.AddRange(list);
                }
                result.total = total;
                return result;
            }
            catch (Exception ex)
            {
                // Parse failures, such as "rows":"abc" failing ToObject<int?>, and service
                // exceptions both end up here. Rows or total set before the failure stay on the
                // returned object.
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion

        #region 其他设定（专柜柜组设置）
        /// <summary>
        /// 专柜柜组设置-必经班组数据集
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchNo"></param>
        /// <param name="isArea"></param>
        /// <param name="areaNo"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        List<string> GrantBranches(string operId, string branchNo, bool isArea, string areaNo, string type = "-1")
        {
            // For an area login the list is whatever GrantBranchNoList() returns for the grant
            // that OperGrantService.GetGrantBranch1 builds from all five arguments, with type
            // defaulting to "-1". Otherwise the list holds just branchNo.
            List<string> list = new List<string>();
            if (isArea)
            {
                // A new OperGrantService is created on each area-login call; nothing is kept
                // between calls.
                IOperGrantService grantService = new OperGrantService();
                GrantBranch grant = grantService.GetGrantBranch1(operId, branchNo, isArea, areaNo, type);
                list = grant.GrantBranchNoList();
            }
            else
            {
                // Outside area login the list always has exactly one element, the branchNo passed
                // in, added as given even when it is empty.
                list.Add(branchNo);
            }
            return list;
        }
        #endregion

        #region 供应商
        /// <summary>
        /// 供应商-根据供应商父级ID查询供应商（用easyui的combotree控件显示供应商）
        /// </summary>
        /// <param name="data">easyUI请求参数</param>
        /// <returns>返回easyUI可用的combotree结构</returns>
        [HttpPost]
        public TreeResponseDTO<SupplyAreaDTO> QuerySupplyAreas([FromBody]JObject data)
        {
            // Returns one level of the supply-area tree: the children of the node named by pid.
            TreeResponseDTO<SupplyAreaDTO> result = new TreeResponseDTO<SupplyAreaDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                // pid is required, but an empty string passes and goes to ComAS unchanged.
                if (data["pid"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "pid");
                    return result;
                }
                // The same pid is echoed in result.pid so the client can attach the returned nodes
                // under the parent it asked for.
                string pid = data["pid"].ToObject<string>();
                List<SupplyAreaDTO> list = ComAS.QuerySupplyAreas(pid);

                //根节点ID
                result.pid = pid;

                //SupplyAreaDTO转换为combotree
                List<TreeNode<SupplyAreaDTO>> items;
                // A null or empty child list returns a successful tree with no nodes and no
                // message.
                if (list != null && list.Count > 0)
                {
                    // Each child becomes a node with its id as key, its name as text, the "closed"
                    // state and the whole DTO as payload. Every node therefore starts collapsed,
                    // whether or not it has children.
                    items = list.Select(a => TreeNode<SupplyAreaDTO>.NewNode(a.id, a.name, "closed", a)).ToList();
                    result.nodes.AddRange(items);
                }
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion

        #region 供应商
        /// <summary>
        /// 供应商-查询供应商（用easyui的datagrid控件显示供应商）
        /// </summary>
        /// <param name="data">easyUI请求参数</param>
        /// <returns>返回easyUI可用的datagrid结构</returns>
        [HttpPost]
        public GridResponseDTO<SupplyAreaDTO> QueryGridSupplyAreas([FromBody]JObject data)
        {
            // Unlike the other grid endpoints, this one requires only the body. rows, page, pid
            // and query are all optional, and missing paging becomes null instead of failing.
            GridResponseDTO<SupplyAreaDTO> result = new GridResponseDTO<SupplyAreaDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }

                //easy ui提交没有选择等都会被默认两次提交认为是用户的双击操作
                if (data["page"]!=null && data["page"].ToString() == "2")
                {
                    // A page token equal to 2 returns at once, before any query, with no rows and
                    // no message. The check compares the token's text, so both 2 and "2" match,
                    // while "02" would not.
                    return result;
                }

                int? rows = data["rows"] == null ? (int?)null : data["rows"].ToObject<int?>();
                int? page = data["page"] == null ? (int?)null : data["page"].ToObject<int?>();
                // loadAll clears paging here as in the other grid endpoints, e.g.
                // {"rows":10,"page":1,"loadAll":true} queries with page=null, rows=null.
                bool loadAll = data["loadAll"] == null ? false : data["loadAll"].ToObject<bool>();
                rows = loadAll ? null : rows;
                page = loadAll ? null : page;
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();

                // A missing pid becomes "", and that empty string goes to ComAS together with the
                // query and paging.
                string pid = data["pid"] == null ? "" : data["pid"].ToObject<string>();

                int total = 0;
                List<SupplyAreaDTO> list = ComAS.QuerySupplyAreas(pid, query, page, rows, out total);
                // As elsewhere, loading everything replaces the service's total with the returned
                // count.
                if (loadAll)
                {
                    total = list.Count;
                }
                if (list != null && list.Count > 0)
                {
                    result.rows.AddRange(list);
                }
                result.total = total;
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion

        #region 会员
        /// <summary>
        /// 会员-根据编码查询会员
        /// </summary>
        /// <param name="data">easyUI请求参数</param>
        /// <returns>返回会员信息</returns>
        [HttpPost]
        public QueryOneResponseDTO<CustomerDTO> QueryCustomerById([FromBody]JObject data)
        {
            // Looks up a single customer by code within a branch. The id and branch keys are both
            // required, but branch may be an empty string.
            QueryOneResponseDTO<CustomerDTO> result = new QueryOneResponseDTO<CustomerDTO>();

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
                if (data["branch"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "branch");
                    return result;
                }
                string branch = data["branch"].ToObject<string>();
                string id = data["id"].ToObject<string>();
                // An id of only spaces is rejected with the prompt to enter a customer code. The
                // untrimmed id is what goes to the service.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    result.success = false;
                    result.message = string.Format("请输入客户编码！");
                    return result;
                }
                // An empty branch falls back to the logged-in branch, and any other value is
                // trimmed, e.g. " 0102 " becomes "0102". A branch of only spaces is not empty, so
                // it becomes "" after trimming rather than the current branch.
                branch = branch == string.Empty ? CurrentBranchNo : branch.Trim();
                // This instance is only a placeholder, because the out argument below must be
                // assigned by ComAS before the call returns.
                CustomerDTO dto = new CustomerDTO();

                string msg = "";
                // The service receives both the logged-in branch and the requested branch, plus
                // operator and area context. It returns a match count and writes dto and msg.
                var count = ComAS.QueryCustomerById(id, CurrentOperId, CurrentBranchNo, IsAreaLogin, branch, CurrentAreaNo, out dto, out msg);
                // Zero or several matches return the count and the service's message, leave
                // success untouched and send no data, so the client must branch on count. Any
                // other count, one or even a negative value, returns dto with count forced to 1.
                if (count == 0 || count > 1)
                {
                    result.count = count;
                    result.message = msg;
                }
                else
                {
                    result.data = dto;
                    result.count = 1;
                }

                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion

        #region 会员
        /// <summary>
        /// 会员-查询会员
        /// </summary>
        /// <param name="data">easyUI请求参数</param>
        /// <returns>返回会员信息</returns>
        [HttpPost]
        public GridResponseDTO<CustomerDTO> QueryCustomers([FromBody]JObject data)
        {
            // Pages through customers visible to the operator. rows, page and branch are required.
            // Unlike QueryCustomerById, the branch is passed exactly as sent, with no trimming or
            // fallback, and there is no loadAll handling.
            GridResponseDTO<CustomerDTO> result = new GridResponseDTO<CustomerDTO>();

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
                if (data["branch"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "branch");
                    return result;
                }
                string branch = data["branch"].ToObject<string>();
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                // The JSON key clsNo maps to cls_no and defaults to "" when absent; query defaults
                // the same way.
                string cls_no = data["clsNo"] == null ? "" : data["clsNo"].ToObject<string>();
                int total;
                // total needs no initial value because ComAS must assign it through the out
                // parameter. The service's total is always used as is.
                List<CustomerDTO> customerList = ComAS.QueryCustomers(cls_no, query, CurrentOperId, CurrentBranchNo, IsAreaLogin, CurrentAreaNo, branch, page, rows, out total);

                // A null or empty customer list still yields a successful grid, with total taken
                // from the service.
                if (customerList != null && customerList.Count > 0)
                {
                    result.rows.AddRange(customerList);
                }
                result.total = total;

                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion

        #region 会员-结余（需要权限控制的会员选择）
        /// <summary>
        /// 会员-结余-根据编码查询会员
        /// </summary>
        /// <param name="data">easyUI请求参数</param>
        /// <returns>返回会员信息</returns>
        [HttpPost]
        public QueryOneResponseDTO<CustomerDTO> QueryBalanceCustomerById([FromBody]JObject data)
        {
            // The balance variant needs only id. The branch always comes from the login context,
            // and the lookup also passes the current trade type and an optional balanceFlag.
            QueryOneResponseDTO<CustomerDTO> result = new QueryOneResponseDTO<CustomerDTO>();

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
                // An id of only spaces is rejected with the same customer-code prompt as
                // QueryCustomerById.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    result.success = false;
                    result.message = string.Format("请输入客户编码！");
                    return result;
                }
                // A missing balanceFlag is sent as "", and ComAS decides what an empty flag
                // selects.
                string balanceFlag = data["balanceFlag"] == null ? "" : data["balanceFlag"].ToObject<string>();
                CustomerDTO dto = new CustomerDTO();

                string msg = "";
                // The count handling below matches QueryCustomerById: zero or several return count
                // and message, and any other count returns dto with count 1.
                var count = ComAS.QueryBalanceCustomerById(id, CurrentBranchNo, balanceFlag, CurrentOperId, CurrentBranchTradeType, IsAreaLogin, CurrentAreaNo, out dto, out msg);
                // On zero or several matches the message comes from the service's out msg, so its
                // wording is not set here.
                if (count == 0 || count > 1)
                {
                    result.count = count;
                    result.message = msg;
                }
                else
                {
                    result.data = dto;
                    result.count = 1;
                }

                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion

        #region 会员-结余（需要权限控制的会员选择）
        /// <summary>
        /// 会员-结余-查询会员
        /// </summary>
        /// <param name="data">easyUI请求参数</param>
        /// <returns>返回会员信息</returns>
        [HttpPost]
        public GridResponseDTO<CustomerDTO> QueryBalanceCustomers([FromBody]JObject data)
        {
            // Grid counterpart of QueryBalanceCustomerById. rows and page are required, while
            // clsNo, query and balanceFlag default to "". There is no branch field; the login
            // branch, trade type and area scope are used instead.
            GridResponseDTO<CustomerDTO> result = new GridResponseDTO<CustomerDTO>();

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
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                string cls_no = data["clsNo"] == null ? "" : data["clsNo"].ToObject<string>();
                string balanceFlag = data["balanceFlag"] == null ? "" : data["balanceFlag"].ToObject<string>();
                int total;
                // Paging goes to the service unchanged, since there is no loadAll option, and
                // total is always the service's value.
                List<CustomerDTO> customerList = ComAS.QueryBalanceCustomers(cls_no, query, balanceFlag, CurrentOperId, CurrentBranchTradeType, CurrentBranchNo, IsAreaLogin, CurrentAreaNo, page, rows, out total);

                if (customerList != null && customerList.Count > 0)
                {
                    result.rows.AddRange(customerList);
                }
                result.total = total;

                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion

        #region 都是地区服务类
        /// <summary>
        /// 公共-都是地区服务类-根据地区父级ID查询地区（用easyui的combotree控件显示客户地区）
        /// </summary>
        /// <param name="data">easyUI请求参数</param>
        /// <returns>返回easyUI可用的combotree结构</returns>
        [HttpPost]
        public TreeResponseDTO<CustomerAreaDTO> QueryCustomerAreas([FromBody]JObject data)
        {
            // Same shape as QuerySupplyAreas, but for customer areas: it returns the children of
            // pid as collapsed nodes carrying the DTO, and echoes pid back.
            TreeResponseDTO<CustomerAreaDTO> result = new TreeResponseDTO<CustomerAreaDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                // pid is required as a key; an empty value still reaches ComAS.QueryCustomerAreas.
                if (data["pid"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "pid");
                    return result;
                }
                string pid = data["pid"].ToObject<string>();
                List<CustomerAreaDTO> list = ComAS.QueryCustomerAreas(pid);

                //根节点ID
                result.pid = pid;

                //CustomerAreaDTO转换为combotree
                List<TreeNode<CustomerAreaDTO>> items;
                if (list != null && list.Count > 0)
                {
                    // Each area's id and name become the node key and text, and the full
                    // CustomerAreaDTO is attached to the node.
                    items = list.Select(a => TreeNode<CustomerAreaDTO>.NewNode(a.id, a.name, "closed", a)).ToList();
                    result.nodes.AddRange(items);
                }
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion

        /// <summary>
        /// 公共-基础代码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<BaseCodeDTO> QueryBaseCodeById([FromBody]JObject data)
        {
            // Looks up one base code by id within a code type. id and typeNo are both required.
            QueryOneResponseDTO<BaseCodeDTO> result = new QueryOneResponseDTO<BaseCodeDTO>();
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
                if (data["typeNo"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "typeNo");
                    return result;
                }
                string id = data["id"].ToObject<string>();
                // An id of only spaces gets the prompt to enter a reason code, and the lookup is
                // skipped.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    result.success = false;
                    result.message = string.Format("请输入原因编码！", id);
                    return result;
                }
                string typeNo = data["typeNo"] == null ? "" : data["typeNo"].ToObject<string>();

                //查询基础代码
                List<BaseCodeDTO> listCode = ComAS.QueryBaseCodeById(id, typeNo);
                // Exactly one match fills data with count 1. Several matches return count only,
                // with null data and no message. No match returns count 0 with a message naming
                // the id. success is left untouched in all three cases.
                if (listCode != null && listCode.Count > 0)
                {
                    //大于1时，以为着有错误
                    if (listCode.Count > 1)
                    {
                        // With several matches the client learns only how many there were; none of
                        // them is sent back.
                        result.data = null;
                        result.count = listCode.Count;
                    }
                    else
                    {
                        result.data = listCode[0];
                        result.count = listCode.Count;
                    }

                }
                else
                {
                    result.data = null;
                    result.count = 0;
                    // The message says the code does not exist or is disabled, using the untrimmed
                    // id as sent.
                    result.message = string.Format("基础代码【{0}】不存在或已被停用！", id);
                }
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }

        #region 基础代码（回调）
        /// <summary>
        /// 公共-查询基础代码
        /// </summary>
        /// <param name="data">easyUI请求参数</param>
        /// <returns>返回基础代码</returns>
        [HttpPost]
        public GridResponseDTO<BaseCodeDTO> QueryBaseCodes([FromBody]JObject data)
        {
            // Grid search over base codes. rows and page are required, and unlike
            // QueryBaseCodeById, typeNo is optional here and defaults to "".
            GridResponseDTO<BaseCodeDTO> result = new GridResponseDTO<BaseCodeDTO>();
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
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                // loadAll clears paging, e.g. {"rows":15,"page":2,"loadAll":true} queries with
                // null paging and then reports the returned count as total.
                bool loadAll = data["loadAll"] == null ? false : data["loadAll"].ToObject<bool>();
                rows = loadAll ? null : rows;
                page = loadAll ? null : page;
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                string typeNo = data["typeNo"] == null ? "" : data["typeNo"].ToObject<string>();
                int total;
                // query and typeNo go to ComAS.QueryBaseCodes as given; the service fills total.
                List<BaseCodeDTO> list = ComAS.QueryBaseCodes(query, typeNo, page, rows, out total);
                if (loadAll)
                {
                    total = list.Count;
                }
                if (list != null && list.Count > 0)
                {
                    result.rows.AddRange(list);
                }
                result.total = total;
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion

        #region 服务项目（回调）
        /// <summary>
        /// 公共-根据编码查询服务项目
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<BaseCodeDTO> QueryServiceProjectById([FromBody]JObject data)
        {
            // Looks up a service project by id, scoped only by the logged-in branch. The id key is
            // required.
            QueryOneResponseDTO<BaseCodeDTO> result = new QueryOneResponseDTO<BaseCodeDTO>();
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
                // An id of only spaces gets the prompt to enter a service project code.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    result.success = false;
                    result.message = string.Format("请输入服务项目编码！", id);
                    return result;
                }
                //服务项目的权限只有取门店参考信息中的【服务项目类型】，然后去获取这个服务项目类型下面的所有服务项目，如果卡号下有的服务项目不在这个范围中则提示不可做
                string branchNo = CurrentBranchNo;

                //查询服务项目
                List<BaseCodeDTO> listCode = ComAS.QueryServiceProjectById(id, branchNo);
                // The result mapping matches QueryBaseCodeById: one match gives data, several give
                // only the count, and none gives count 0 with a not-found message naming the id.
                if (listCode != null && listCode.Count > 0)
                {
                    //大于1时，以为着有错误
                    if (listCode.Count > 1)
                    {
                        result.data = null;
                        result.count = listCode.Count;
                    }
                    else
                    {
                        result.data = listCode[0];
                        result.count = listCode.Count;
                    }

                }
                else
                {
                    result.data = null;
                    result.count = 0;
                    // The not-found message says only that the project does not exist, so it does
                    // not tell a missing project from one outside the branch's scope.
                    result.message = string.Format("服务项目【{0}】不存在！", id);
                }
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion

        #region 服务项目（回调）
        /// <summary>
        /// 公共-查询服务项目
        /// </summary>
        /// <param name="data">easyUI请求参数</param>
        /// <returns>返回基础代码</returns>
        [HttpPost]
        public GridResponseDTO<BaseCodeDTO> QueryServiceProjects([FromBody]JObject data)
        {
            // Grid search over service projects within the login branch. rows and page are
            // required, and query is optional.
            GridResponseDTO<BaseCodeDTO> result = new GridResponseDTO<BaseCodeDTO>();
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
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                // loadAll clears paging before the call and then overrides total with the returned
                // count.
                bool loadAll = data["loadAll"] == null ? false : data["loadAll"].ToObject<bool>();
                rows = loadAll ? null : rows;
                page = loadAll ? null : page;
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                //服务项目的权限只有取门店参考信息中的【服务项目类型】，然后去获取这个服务项目类型下面的所有服务项目，如果卡号下有的服务项目不在这个范围中则提示不可做
                string branchNo = CurrentBranchNo;
                int total;
                // The branch scope is always the login branch; a client cannot pass another branch
                // here.
                List<BaseCodeDTO> list = ComAS.QueryServiceProjects(query, branchNo, page, rows, out total);
                if (loadAll)
                {
                    total = list.Count;
                }
                if (list != null && list.Count > 0)
                {
                    result.rows.AddRange(list);
                }
                result.total = total;
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion

        #region 会员回访主题、回访主题表（回调）
        /// <summary>
        /// 公共-会员回访主题、回访主题表-查询会员回访主题
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<VisitSubjectDTO> QueryVisitSubjectById([FromBody]JObject data)
        {
            // Looks up a visit subject by id alone, with no operator, branch or area context
            // passed.
            QueryOneResponseDTO<VisitSubjectDTO> result = new QueryOneResponseDTO<VisitSubjectDTO>();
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
                // An id of only spaces gets the prompt to enter a subject code.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    result.success = false;
                    result.message = string.Format("请输入主题编码！", id);
                    return result;
                }
                //查询
                List<VisitSubjectDTO> list = ComAS.QueryVisitSubjectById(id);
                // One match fills data. Several return only their count with null data. None
                // returns count 0 with a message naming the id.
                if (list != null && list.Count > 0)
                {
                    //大于1时，以为着有错误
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
                    result.message = string.Format("回访主题【{0}】不存在！", id);
                }
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion

        #region 会员回访主题、回访主题表（查询）
        /// <summary>
        /// 公共-会员回访主题、回访主题表-查询会员回访主题（不带判定）
        /// </summary>
        /// <param name="data">easyUI请求参数</param>
        /// <returns>返回基础代码</returns>
        [HttpPost]
        public GridResponseDTO<VisitSubjectDTO> QueryVisitSubjects([FromBody]JObject data)
        {
            // Grid search over visit subjects with only a text query and no login scope. rows and
            // page are required.
            GridResponseDTO<VisitSubjectDTO> result = new GridResponseDTO<VisitSubjectDTO>();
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
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                // loadAll clears paging, so a full load asks ComAS.QueryVisitSubjects with null
                // page and rows and reports the returned count as total.
                bool loadAll = data["loadAll"] == null ? false : data["loadAll"].ToObject<bool>();
                rows = loadAll ? null : rows;
                page = loadAll ? null : page;
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                int total;
                List<VisitSubjectDTO> list = ComAS.QueryVisitSubjects(query, page, rows, out total);
                if (loadAll)
                {
                    total = list.Count;
                }
                // An empty result still returns a successful grid with the service's total and no
                // rows added.
                if (list != null && list.Count > 0)
                {
                    result.rows.AddRange(list);
                }
                result.total = total;
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }
        #endregion
    }
}
