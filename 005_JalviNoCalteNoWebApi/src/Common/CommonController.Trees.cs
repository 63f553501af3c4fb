/*
 * Exposes HTTP POST endpoints of the common controller. Each one reads a JSON body, checks the
 * fields it needs, passes them to the ComAS service and wraps the outcome in a response DTO. The
 * grid and list endpoints share one paging pattern: rows and page must be present, and a true
 * loadAll flag sets both to null so the service returns everything and the returned count becomes
 * the total. The tree endpoints turn each returned item into a TreeNode with state "closed" and
 * send the parent id back as pid. Several endpoints take caller context from CurrentOperId,
 * CurrentBranchNo, IsAreaLogin or CurrentAreaNo rather than from the body, and every endpoint
 * turns an exception into success false with the exception message.
 */
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.WebApi.Members;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace JalviNo.CalteNo.WebApi.Common
{
    public partial class CommonController : BaseController
    {
        /// <summary>
        /// Returns the string that ComAS.AutoPagload produces. The posted body is accepted but
        /// never read, so any JSON, including an empty object, gives the same result.
        /// </summary>
        [HttpPost]
        public QueryOneResponseDTO<string> AutoPagload([FromBody] JObject data)
        {
            QueryOneResponseDTO<string> result = new QueryOneResponseDTO<string>();
            try
            {
                result.data = ComAS.AutoPagload();
                result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Checks whether a phone number is bound. A missing binding is reported through data, not
        /// through success.
        /// </summary>
        [HttpPost]
        public QueryOneResponseDTO<string> IsBindMobile([FromBody] JObject data)
        {
            var result = new QueryOneResponseDTO<string>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    // Message.ArgNull is formatted with the missing key's name, so the client
                    // learns which field was absent. The other endpoints use this same pattern for
                    // their required keys.
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                // A missing phone key and a key holding an empty string are treated the same way:
                // both become "" and are rejected below. The token is read with ToString, so an
                // unquoted JSON number is accepted as its digit text.
                var phone = data["phone"] == null ? "" : data["phone"].ToString();
                if (phone == "")
                {
                    result.success = false;
                    result.message = string.Format("请输入手机号", "data");
                    return result;
                }
                // If the phone is bound, data keeps its initial value and success is true. If it
                // is not bound, data is "warning" and success is still true. Callers must
                // therefore check data, not success, to tell the two cases apart.
                bool isBind = ComAS.IsBindMobile(phone);
                if (!isBind)
                {
                    result.data = "warning";
                }
                result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        // 后台获取基础编码
        [HttpPost]
        public QueryListResponseDTO<BaseCodeDTO> MQueryBaseCodes([FromBody] JObject data)
        {
            // Pages base codes filtered by a free-text query and a type number. Each filter
            // becomes "" when its key is absent.
            QueryListResponseDTO<BaseCodeDTO> result = new QueryListResponseDTO<BaseCodeDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                // rows and page must be present even when loadAll is true, because these checks
                // run before loadAll is read. Their values are then thrown away in load-all mode.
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
                // ToObject<int?> turns a JSON null into null and converts a numeric string such as
                // "20". Text that cannot be converted throws, and the catch block reports it as a
                // failed response.
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                // When loadAll is true, both paging values become null, which tells the service
                // not to page. For example, rows=10, page=2, loadAll=false passes 2 and 10, while
                // loadAll=true passes null and null.
                rows = loadAll ? (int?)null : rows;
                page = loadAll ? (int?)null : page;
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                string typeNo = data["typeNo"] == null ? "" : data["typeNo"].ToObject<string>();
                int total;
                // The service fills total through the out parameter. In load-all mode it is
                // overwritten below with the number of codes actually returned.
                List<BaseCodeDTO> _baseCodes = ComAS.QueryBaseCodes(query, typeNo, page, rows, out total);
                if (loadAll)
                {
                    total = _baseCodes.Count;
                }
                // A null or empty service result leaves result.data untouched instead of adding
                // anything to it.
                if (_baseCodes != null && _baseCodes.Count > 0)
                {
                    result.data.AddRange(_baseCodes);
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

        // 查询赠品信息
        [HttpPost]
        public GridResponseDTO<GiftGoodsDTO> QueryGiftGoods([FromBody] JObject data)
        {
            // Uses the same paging contract as MQueryBaseCodes but filters only by query. The grid
            // carries both the returned gift goods and a total.
            GridResponseDTO<GiftGoodsDTO> result = new GridResponseDTO<GiftGoodsDTO>();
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
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                rows = loadAll ? (int?)null : rows;
                page = loadAll ? (int?)null : page;
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                int total;
                // In paged mode, total is the service's count of all matches, which can be larger
                // than the number of rows on this page. The client uses it to size the pager.
                List<GiftGoodsDTO> _gitfGoods = ComAS.QueryGiftGoods(query, page, rows, out total);
                if (loadAll)
                {
                    total = _gitfGoods.Count;
                }
                if (_gitfGoods != null && _gitfGoods.Count > 0)
                {
                    result.rows.AddRange(_gitfGoods);
                }
                // total is set even when no rows came back, so an empty page still reports the
                // service's count.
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

        // 查询服务项目集合
        [HttpPost]
        public GridResponseDTO<BaseCodeDTO> QueryServiceProjectsNew([FromBody] JObject data)
        {
            // Pages service projects using the same rows, page and loadAll contract, filtered by
            // query and the caller's branch.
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
                // 产品/服务项目集合
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                rows = loadAll ? (int?)null : rows;
                page = loadAll ? (int?)null : page;
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                // The branch filter comes from CurrentBranchNo, not from the request body. Results
                // are therefore tied to the caller's current branch, and any branch field in the
                // body is ignored.
                string branchNo = CurrentBranchNo;
                int total;
                // total and the rows follow the shared pattern: the service count in paged mode,
                // or the returned count when loadAll is true.
                List<BaseCodeDTO> _serviceProjects = ComAS.QueryServiceProjectsNew(query, branchNo, page, rows, out total);
                if (loadAll)
                {
                    total = _serviceProjects.Count;
                }
                if (_serviceProjects != null && _serviceProjects.Count > 0)
                {
                    result.rows.AddRange(_serviceProjects);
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

        // 查询会员标签
        [HttpPost]
        public QueryOneResponseDTO<ItemClassDTO> QueryVipLabelClsById([FromBody] JObject data)
        {
            // Looks up a member label class by code. The id value is read as the class code and
            // sent to the service together with CurrentOperId.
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
                string clsCode = data["id"].ToObject<string>();
                List<ItemClassDTO> _itemClass = ComAS.QueryVipLabelClsById(clsCode, CurrentOperId);
                // When several classes match, only the first goes into data, while count reports
                // how many matched, so a client can spot an ambiguous code. A single match gives
                // count 1.
                if (_itemClass != null && _itemClass.Count > 0)
                {
                    if (_itemClass.Count > 1)
                    {
                        result.data = _itemClass[0];
                        result.count = _itemClass.Count;
                    }
                    else
                    {
                        result.data = _itemClass[0];
                        result.count = _itemClass.Count;
                    }
                }
                else
                {
                    // An unknown code is not marked as a failure here. data is null, count is 0,
                    // and the message names the requested code, but success is not set to false.
                    result.data = null;
                    result.count = 0;
                    result.message = $"类别【{clsCode}】不存在！";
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

        // 查询会员标签树
        [HttpPost]
        public GridResponseDTO<ItemClassDTO> QueryVipLabelCls([FromBody] JObject data)
        {
            // Returns label classes as a flat grid page, not as tree nodes, filtered by query and
            // tied to CurrentOperId.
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
                int? rows = data["rows"].ToObject<int?>();
                int? page = data["page"].ToObject<int?>();
                bool loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                rows = loadAll ? (int?)null : rows;
                page = loadAll ? (int?)null : page;
                int total = 0;
                // The service receives the operator id, so what one caller sees can differ from
                // what another sees for the same query and page.
                List<ItemClassDTO> _cls = ComAS.QueryVipLabelCls(query, CurrentOperId, page, rows, out total);
                // In load-all mode total is reset to the returned count. In paged mode the
                // service's overall total is kept, so 57 matches with rows=20 gives total 57.
                if (_cls != null && _cls.Count > 0)
                {
                    result.rows.AddRange(_cls);
                    if (loadAll)
                    {
                        total = _cls.Count();
                    }
                }
                // total is assigned even when nothing matched, in which case it carries whatever
                // value the service wrote to the out parameter.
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

        // 获取年份
        [HttpPost]
        public TreeResponseDTO<BaseCodeDTO> LoadItemYears([FromBody] JObject data)
        {
            // Returns the base codes of type "S8" as a single level of tree nodes.
            TreeResponseDTO<BaseCodeDTO> result = new TreeResponseDTO<BaseCodeDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                // A non-empty pid means the client is expanding an existing node. The endpoint
                // answers with that pid and no nodes, so the tree stays one level deep even though
                // each node is marked "closed". A missing pid or an empty pid loads the root list.
                if (data["pid"] != null && data["pid"].ToObject<string>() != "")// 若前台传了pid过来，则不读取
                {
                    result.pid = data["pid"].ToObject<string>();
                    return result;
                }
                List<BaseCodeDTO> _yearsSeasons = ComAS.QueryBaseCodesForList("S8");
                // Root responses carry pid "" so the client places the nodes at the top level.
                result.pid = "";
                if (_yearsSeasons != null && _yearsSeasons.Count > 0)
                {
                    // Each base code becomes a node whose id and text come from its id and name,
                    // and the code itself is stored as the node's payload.
                    var codes = _yearsSeasons.Select(a => TreeNode<BaseCodeDTO>.NewNode(a.id, a.name, "closed", a)).ToList();
                    result.nodes.AddRange(codes);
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

        // 获取季节
        [HttpPost]
        public TreeResponseDTO<BaseCodeDTO> LoadItemSeasons([FromBody] JObject data)
        {
            // Works the same way as LoadItemYears but reads base code type "S9". Any change to the
            // pid handling should be made in both methods so the two trees keep behaving alike.
            TreeResponseDTO<BaseCodeDTO> result = new TreeResponseDTO<BaseCodeDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                if (data["pid"] != null && data["pid"].ToObject<string>() != "")// 若前台传了pid过来，则不读取
                {
                    result.pid = data["pid"].ToObject<string>();
                    return result;
                }
                List<BaseCodeDTO> _yearsSeasons = ComAS.QueryBaseCodesForList("S9");
                result.pid = "";
                if (_yearsSeasons != null && _yearsSeasons.Count > 0)
                {
                    var codes = _yearsSeasons.Select(a => TreeNode<BaseCodeDTO>.NewNode(a.id, a.name, "closed", a)).ToList();
                    result.nodes.AddRange(codes);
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

        // 获取子门店
        [HttpPost]
        public TreeResponseDTO<BranchDTO> LoadBranches([FromBody] JObject data)
        {
            // Loads child branches one level at a time. The client sends the parent id in pid and
            // gets back the branches at that level.
            TreeResponseDTO<BranchDTO> result = new TreeResponseDTO<BranchDTO>();
            try
            {
                if (data == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "data");
                    return result;
                }
                // Unlike the year and season trees, pid is required here. An empty string still
                // passes this check and is sent to the service unchanged.
                if (data["pid"] == null)
                {
                    result.success = false;
                    result.message = string.Format(Message.ArgNull, "pid");
                    return result;
                }
                string pid = data["pid"].ToObject<string>(); ;
                // The caller's operator id is sent with pid. The response returns pid so the
                // client can attach the new nodes under the node it expanded.
                List<BranchDTO> _branchs = ComAS.QueryBranches(pid, CurrentOperId);
                result.pid = pid;
                if (_branchs != null && _branchs.Count > 0)
                {
                    // Each node is marked "closed", so expanding one leads to another call with
                    // that node's id as pid.
                    var codes = _branchs.Select(a => TreeNode<BranchDTO>.NewNode(a.id, a.name, "closed", a)).ToList();
                    result.nodes.AddRange(codes);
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

        // 获取门店下POS机
        [HttpPost]
        public GridResponseDTO<BranchTreeDTO> LoadBranchAndPos([FromBody] JObject data)
        {
            // Returns branches with their POS entries as a flat list. The body is not read, and
            // the scope comes entirely from CurrentOperId, IsAreaLogin and CurrentAreaNo.
            GridResponseDTO<BranchTreeDTO> result = new GridResponseDTO<BranchTreeDTO>();
            try
            {
                List<BranchTreeDTO> _cls = ComAS.LoadBranchAndPos(CurrentOperId, IsAreaLogin, CurrentAreaNo);
                // total equals the full list length because no paging is applied. The service list
                // is assigned to rows directly rather than appended to it.
                result.total = _cls.Count;
                result.rows = _cls;
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }

        // 获取门店下POS机
        [HttpPost]
        public GridResponseDTO<BranchTreeDTO> LoadPosSetting([FromBody] JObject data)
        {
            // Has the same response shape as LoadBranchAndPos, but ComAS.LoadPosSetting receives
            // no caller context or body values, so every caller gets the same list.
            GridResponseDTO<BranchTreeDTO> result = new GridResponseDTO<BranchTreeDTO>();
            try
            {
                List<BranchTreeDTO> _cls = ComAS.LoadPosSetting();
                result.total = _cls.Count;
                result.rows = _cls;
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
        }

        // 获取子区域
        [HttpPost]
        public TreeResponseDTO<BranchAreaDTO> LoadBranchAreas([FromBody] JObject data)
        {
            // Loads branch areas lazily under the area whose id is sent as pid. It follows the
            // same pid contract as LoadBranches: the key is required and its value is sent back in
            // the response.
            TreeResponseDTO<BranchAreaDTO> result = new TreeResponseDTO<BranchAreaDTO>();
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
                string pid = data["pid"].ToObject<string>();
                // Areas are looked up with both pid and CurrentOperId, so two operators expanding
                // the same area may get different children.
                List<BranchAreaDTO> _branchAreas = ComAS.QueryBranchAreas(pid, CurrentOperId);
                result.pid = pid;
                if (_branchAreas != null && _branchAreas.Count > 0)
                {
                    var codes = _branchAreas.Select(a => TreeNode<BranchAreaDTO>.NewNode(a.id, a.name, "closed", a)).ToList();
                    result.nodes.AddRange(codes);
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

        // 查询关怀计划集合
        [HttpPost]
        public GridResponseDTO<BaseCodeDTO> QuerySpecSavPlans([FromBody] JObject data)
        {
            // Pages care plans. loadAll is read with a short-circuiting && so a missing key counts
            // as false, which gives the same result as the ternary used by the other endpoints.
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
                bool loadAll = data["loadAll"] != null && data["loadAll"].ToObject<bool>();
                rows = loadAll ? (int?)null : rows;
                page = loadAll ? (int?)null : page;
                string query = data["query"] == null ? "" : data["query"].ToObject<string>();
                int total = 0;
                List<BaseCodeDTO> _serviceProjects = new List<BaseCodeDTO>();
                // The service is passed null for page and rows in load-all mode, as in the other
                // grid endpoints.
                _serviceProjects = ComAS.QuerySpecSavPlans(query, page, rows, out total);
                if (loadAll)
                {
                    // For example, loadAll true with 12 plans returned sends total 12. In paged
                    // mode, total is whatever the service reports for all matches.
                    total = _serviceProjects.Count;
                }
                if (_serviceProjects != null && _serviceProjects.Count > 0)
                {
                    result.rows.AddRange(_serviceProjects);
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

        // 查询服务关怀计划集合明细
        [HttpPost]
        public GridResponseDTO<SpecSavPlanDetailDTO> QuerySpecSavPlanDetail([FromBody] JObject data)
        {
            // Returns the detail lines of one care plan, identified by id, as grid rows without
            // paging.
            GridResponseDTO<SpecSavPlanDetailDTO> result = new GridResponseDTO<SpecSavPlanDetailDTO>();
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
                string query = data["id"] == null ? "" : data["id"].ToObject<string>();
                // The id text is used as the plan key. The grid's total is not assigned here, so
                // only the rows reflect how many details were found.
                List<SpecSavPlanDetailDTO> _specSavParnDetail = ComAS.QuerySpecSavPlanDetail(query);
                if (_specSavParnDetail != null && _specSavParnDetail.Count > 0)
                {
                    result.rows.AddRange(_specSavParnDetail);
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

        // 查询缩写门店编码
        [HttpPost]
        public QueryListResponseDTO<BaseCodeDTO> QueryAllShopId()
        {
            // Lists shop codes. The endpoint takes no parameters at all, so nothing is filtered
            // and no caller context reaches the service.
            QueryListResponseDTO<BaseCodeDTO> result = new QueryListResponseDTO<BaseCodeDTO>();
            try
            {
                List<BaseCodeDTO> _baseCodes = new List<BaseCodeDTO>();
                _baseCodes = ComAS.QueryAllShopId();
                // A null or empty result leaves result.data untouched, and the response still
                // comes back without an error message.
                if (_baseCodes != null && _baseCodes.Count > 0)
                {
                    result.data.AddRange(_baseCodes);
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
    }
}
