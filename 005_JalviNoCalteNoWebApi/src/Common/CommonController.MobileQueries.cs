/*
 * Serves the POST actions that mobile and grid clients call to look up diaper sizes, operators,
 * pay ways, settlement customers, salesperson targets, item classes, items and coupon bags, to
 * read message settings, to send an SMS and to export error rows to Excel. Most actions read named
 * fields from a JSON body and turn a missing required field into a response with success false and
 * a formatted message. They pass the rest to ComAS together with the caller's operator, branch or
 * area, which come from the base controller. System values read through _sysSetting switch extra
 * behaviour on, such as an added pay way or dropping the supplier filter. The paged grid actions
 * share one pattern: rows and page are required, and loadAll clears both and replaces the total
 * with the row count. Where an action wraps its work in try, an exception becomes the response
 * message instead of an HTTP fault.
 */
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Common;
using JalviNo.CalteNo.Domain.Admin.Implement;
using JalviNo.CalteNo.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Security.AccessControl;
using System.Security.Principal;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application.Vip;

namespace JalviNo.CalteNo.WebApi.Common
{
    public partial class CommonController : BaseController
    {
        #region GET

        /// <summary>
        /// Returns one page of diaper sizes matching query, or all of them when loadAll is true.
        /// Example: rows 20, page 3, no loadAll sends pageIndex 3 and pageSize 20 to ComAS, and the
        /// client gets total as it comes back through the ref argument. The same request with
        /// loadAll true sends two nulls, and total becomes the number of rows returned.
        /// </summary>
        [HttpPost]
        public GridResponseDTO<BaseDiaperSizeDTO> QueryDiaperSizes([FromBody] JObject data)
        {
            GridResponseDTO<BaseDiaperSizeDTO> res = new GridResponseDTO<BaseDiaperSizeDTO>();
            try
            {
                // The body is checked before any field is indexed, so a missing body gives an
                // ArgNull message instead of an exception.
                if (data == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "data");
                    return res;
                }
                // rows and page are required even when loadAll is true, because these checks run
                // before loadAll is read.
                if (data["rows"] == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "rows");
                    return res;
                }
                if (data["page"] == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "page");
                    return res;
                }
                // Reading as int? lets an explicit JSON null become a null page size instead of
                // failing conversion.
                int? pageSize = data["rows"].ToObject<int?>();
                int? pageIndex = data["page"].ToObject<int?>();
                // An absent loadAll counts as false, so paging is the default.
                var loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                // default(int?) is null, and that null pair is how an unpaged request is handed to
                // ComAS.
                pageSize = loadAll ? default(int?) : pageSize;
                pageIndex = loadAll ? default(int?) : pageIndex;

                // An absent query becomes an empty string, so ComAS always gets a non-null search
                // text.
                var query = data["query"] == null ? "" : data["query"].ToObject<string>();
                var operType = data["operType"] == null ? null : data["operType"].ToObject<string>();
                var status = data["status"] == null ? null : data["status"].ToObject<string>();
                var branchNo = CurrentBranchNo;

                // total starts at 0 and is overwritten through the ref argument of the ComAS call.
                int total = 0;
                List<BaseDiaperSizeDTO> rows = new List<BaseDiaperSizeDTO>();
                rows = ComAS.QueryDiaperSizes(query, pageIndex, pageSize, ref total);
                // When nothing is paged, the count of returned rows is used as the grid total.
                if (loadAll)
                {
                    total = rows.Count;
                }
                // Rows are copied only when there are any, so an empty result leaves res.rows as
                // the response created it.
                if (rows != null && rows.Count > 0)
                {
                    res.rows.AddRange(rows);
                }
                // total is set on every successful path, including an empty result, where it keeps
                // whatever ComAS reported.
                res.total = total;
                return res;


            }
            catch (Exception ex)
            {
                // Any exception in reading the body or in the query is reported through message
                // with success false.
                res.success = false;
                res.message = ex.Message;
                return res;
            }

        }


        /// <summary>
        /// Builds role data for the current operator, chosen by the type field. SheetRole returns
        /// the sheet role from ComAS plus a hidefunction object. SheetRoleandDISetting packs the
        /// role result data and two DISetting transfer flags into resultData as JSON text. main
        /// only marks success, and any other type leaves success as the DTO was created. After the
        /// branch, three mobile and app flags are filled whatever the type. There is no try block,
        /// so exceptions from ComAS or the settings reach the caller.
        /// </summary>
        [HttpPost]
        public UserRolesDTO GetUserRoles([FromBody] JObject data)
        {


            UserRolesDTO res = new UserRolesDTO();


            // UserRolesDTO carries its error text in messing, not in message as the other
            // responses do.
            if (data == null)
            {
                res.success = false;
                res.messing = string.Format(Message.ArgNull, "data");
                return res;
            }
            // type decides which branch runs, so a body without it is rejected before any lookup.
            if (data["type"] == null)
            {
                res.success = false;
                res.messing = string.Format("缺失类型", "data");
                return res;
            }
            var DataType = data["type"].ToObject<string>();
            // The type names are compared exactly, so a different letter case falls through to no
            // branch.
            if (DataType == "SheetRole")
            {
                // Both role types need a menu id, because the sheet role is looked up per operator
                // and menu.
                if (data["menuid"] == null)
                {
                    res.success = false;
                    res.messing = string.Format("缺失菜单", "data");
                    return res;
                }
                var menuid = data["menuid"].ToObject<string>();

                // res is replaced by the ComAS result, and a null result is swapped for a fresh
                // DTO so the property sets below cannot hit a null.
                res = ComAS.GetSystemSheetRole(this.CurrentOperId,menuid);
                if (res == null)
                    res = new UserRolesDTO();

                // second_allocate is true only when the setting is "1" and the branch is head
                // office "0000" or a league branch with trade type "3". Example: setting "1",
                // branch "0012", league, trade type "3" gives true; the same with trade type "2"
                // gives false.
                bool second_allocate = false;
                string second_allocate_ = _sysSetting.GetSystemValByVarId("second_allocate", "0", true);
                if (second_allocate_ == "1")
                {
                    if (CurrentBranchNo == "0000" || (CurrentIsBranchLeague && CurrentBranchTradeType == "3"))//总店或者连锁bbtype==3
                    {
                        second_allocate = true;
                    }
                }
                // This value is passed to the client as the text read from settings, without
                // conversion.
                string cr_repeat_item_y = _sysSetting.GetSystemValByVarId("cr_repeat_item_y", "0", true);
                // The anonymous object reaches the client as two named properties.
                res.hidefunction = new { cr_repeat_item_y = cr_repeat_item_y, second_allocate = second_allocate};
                res.success = true;
            }
            else if (DataType == "SheetRoleandDISetting")
            {
                if (data["menuid"] == null)
                {
                    res.success = false;
                    res.messing = string.Format("缺失菜单", "data");
                    return res;
                }


                var menuid = data["menuid"].ToObject<string>();

                // The role lookup goes into a separate variable because res stays the response
                // envelope here; only the role's resultData is carried forward.
                var data1 = ComAS.GetSystemSheetRole(this.CurrentOperId,menuid);
                if (data1 == null)
                    data1 = new UserRolesDTO();

                // A new DISetting is created for each request to read the two transfer flags.
                var dataise = new Domain.DCM.Implement.DISetting();

                var data2 = new
                {
                    TransInBySheet = dataise.TransInBySheet(),
                    TransInBySend = dataise.TransInBySend(),
                    useroper = data1.resultData,
                };


                // resultData receives the combined object as serialized JSON text, so the client
                // gets a string it has to parse again.
                res.resultData = Newtonsoft.Json.JsonConvert.SerializeObject(data2);

                res.success = true;
            }
            else if (DataType == "main")
            {


                // For main the response carries only the flags filled below.
                res.success = true;
            }

            // These flags are filled for every type that gets this far, including unknown ones,
            // but not on the early returns for missing fields.
            res.MobleIsBill = _sysSetting.GetSystemValByVarId("IsMobileBill", "0", true);
            res.IsMobleIsSpec = _sysSetting.GetSystemValByVarId("IsMobleIsSpec", "0", true);
            // IsAppLogin comes from the global context, not from this request.
            res.IsAppLogin = PublicComponent.GlobalContext.Gvar.IsAppLogin;
            return res;
        }

        /// <summary>
        /// 采购链费用类型查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryListResponseDTO<MItemDTO> MQueryCostTypes([FromBody] JObject data)
        {
            // Sends an optional searchVal and topNum to ComAS as a parameter dictionary, scoped to
            // the current operator and branch, and returns the rows sorted by item_no.
            QueryListResponseDTO<MItemDTO> res = new QueryListResponseDTO<MItemDTO>();
            try
            {
                if (data == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "data");
                    return res;
                }

                // searchVal stays empty when absent, and that empty value picks the generic
                // not-found message below.
                string searchVal = "";
                Dictionary<string, object> param = new Dictionary<string, object>();
                // The searchVal key is added only when the field is present, so the dictionary has
                // no such key otherwise.
                if (data["searchVal"] != null)
                {
                    searchVal = data["searchVal"].ToObject<string>();
                    param.Add("searchVal", searchVal);
                }
                // topNum is passed on as text, without parsing.
                string topNum = data["topNum"].ToObject<string>();
                param.Add("topNum", topNum);

                List<MItemDTO> rows = new List<MItemDTO>();
                rows = ComAS.MQueryCostTypes(param, this.CurrentOperId, this.CurrentBranchNo);
                if (rows != null && rows.Count > 0)
                {
                    // Results are ordered by item_no before being added to the response.
                    rows = rows.OrderBy(t => t.item_no).ToList();
                    res.data.AddRange(rows);
                }
                else
                {
                    // With no rows, data is set to null and success is left unchanged; the message
                    // is the generic one for an empty search, or names the searched code.
                    res.data = null;
                    if (searchVal == "")
                    {
                        res.message = string.Format("不存在相应的编号！", searchVal);
                    }
                    else
                    {
                        res.message = string.Format("编号【{0}】不存在！", searchVal);
                    }
                }
                return res;
            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
                return res;
            }
        }

        [HttpPost]
        public QueryListResponseDTO<OperDTO> MobleQueryOpers([FromBody] JObject data)
        {
            // Lists operators matching query, operType and status without paging. A branch login
            // other than head office goes through the overload that also takes the branch and its
            // trade type and fills total by ref; head office or a blank branch uses the overload
            // that fills total by out.
            QueryListResponseDTO<OperDTO> res = new QueryListResponseDTO<OperDTO>();
            try
            {
                if (data == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "data");
                    return res;
                }
                var loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                var query = data["query"] == null ? "" : data["query"].ToObject<string>();
                // Absent operType and status become empty strings here, unlike the null defaults
                // used for diaper sizes.
                var operType = data["operType"] == null ? "" : data["operType"].ToObject<string>();
                var status = data["status"] == null ? "" : data["status"].ToObject<string>();
                var branchNo = this.CurrentBranchNo;
                int total = 0;

                List<OperDTO> rows = new List<OperDTO>();
                // Example: branch "0105" takes the branch-scoped call; "0000", "" or whitespace
                // takes the other one.
                if (!string.IsNullOrWhiteSpace(branchNo) && branchNo != "0000")
                {
                    rows = ComAS.QueryOpers(query, operType, status, null, null, branchNo, this.CurrentBranchTradeType, ref total);
                }
                else
                {
                    rows = ComAS.QueryOpers(query, operType, status, null, null, out total);
                }
                if (rows != null && rows.Count > 0)
                {
                    res.data.AddRange(rows);
                }
                else
                {
                    // An empty result sets data to null and picks the message by whether query was
                    // empty, as in the cost type lookup.
                    res.data = null;
                    if (query == "")
                    {
                        res.message = string.Format("不存在相应的编号！", query);
                    }
                    else
                    {
                        res.message = string.Format("编号【{0}】不存在！", query);
                    }

                }
                return res;
            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
                return res;
            }
        }

        /// <summary>
        /// 支付方式查询
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public QueryListResponseDTO<PayWayDTO> MobleQueryPayWay([FromBody] JObject data)
        {
            // Always requests page 1 with size 20 from ComAS and returns the rows without a total.
            QueryListResponseDTO<PayWayDTO> res = new QueryListResponseDTO<PayWayDTO>();
            try
            {
                if (data == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "data");
                    return res;
                }
                var query = data["query"] == null ? "" : data["query"].ToObject<string>();
                int total = 0;
                List<PayWayDTO> rows = ComAS.QueryPayWay(query, 1, 20, out total);
                if (rows != null && rows.Count > 0)
                {
                    res.data.AddRange(rows);
                }
                // When supcust_async_vip is "1", a stored-value card pay way built in code is
                // appended after the stored ones, even when the query matched nothing.
                if (this._sysSetting.GetSystemValByVarId("supcust_async_vip", "0", true) == "1")
                {
                    PayWayDTO czCard = new PayWayDTO();
                    czCard.pay_way = "CZP";
                    czCard.pay_name = "储值卡支付";
                    czCard.pay_memo = "系统默认";
                    // The built entry has pay_way "CZP", rate 1 and jf_flag "0".
                    czCard.rate = 1;
                    czCard.jf_flag = "0";
                    res.data.Add(czCard);
                }
                return res;
            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
                return res;
            }
        }

        /// <summary>
        /// 查询结账客户
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public QueryListResponseDTO<CustomerDTO> MQueryBalanceCustomers([FromBody] JObject data)
        {
            // Passes clsNo, query and balanceFlag with the operator, trade type, branch,
            // area-login flag and area to ComAS, always asking for page 1 with size 20.
            QueryListResponseDTO<CustomerDTO> res = new QueryListResponseDTO<CustomerDTO>();
            try
            {
                if (data == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "data");
                    return res;
                }
                var query = data["query"] == null ? "" : data["query"].ToObject<string>();
                var clsNo = data["clsNo"] == null ? "" : data["clsNo"].ToObject<string>();
                var balanceFlag = data["balanceFlag"] == null ? "ALL" : data["balanceFlag"].ToObject<string>();//N未结账 Y已结账 ALL全部
                int total = 0;
                List<CustomerDTO> rows = ComAS.QueryBalanceCustomers(clsNo, query, balanceFlag,CurrentOperId,this.CurrentBranchTradeType, CurrentBranchNo,IsAreaLogin,CurrentAreaNo, 1, 20, out total);
                // An empty result leaves data as created and sets no message, unlike the lookups
                // above.
                if (rows != null && rows.Count > 0)
                {
                    res.data.AddRange(rows);
                }
                return res;
            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
                return res;
            }
        }



        /// <summary>
        /// 导购员业绩指标
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public GridResponseDTO<VipSaleManSalePlanDTO> QuerySalemanTarget([FromBody] JObject data)
        {
            // Follows the same paging and loadAll rules as the diaper size query, filtered by
            // query, branchNo and saleId.
            GridResponseDTO<VipSaleManSalePlanDTO> res = new GridResponseDTO<VipSaleManSalePlanDTO>();
            try
            {
                if (data == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "data");
                    return res;
                }
                if (data["rows"] == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "rows");
                    return res;
                }
                if (data["page"] == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "page");
                    return res;
                }
                int? pageSize = data["rows"].ToObject<int?>();
                int? pageIndex = data["page"].ToObject<int?>();
                // The short-circuit form means the same as the ternary used elsewhere: absent
                // loadAll is false.
                var loadAll = data["loadAll"] != null && data["loadAll"].ToObject<bool>();
                pageSize = loadAll ? default(int?) : pageSize;
                pageIndex = loadAll ? default(int?) : pageIndex;

                var query = data["query"] == null ? "" : data["query"].ToObject<string>();
                // branchNo here comes from the request body, not from the login, so the caller
                // chooses the branch.
                var branchNo = data["branchNo"] == null ? "" : data["branchNo"].ToObject<string>();
                var saleId = data["saleId"] == null ? "" : data["saleId"].ToObject<string>();

                int total = 0;
                List<VipSaleManSalePlanDTO> rows = new List<VipSaleManSalePlanDTO>();
                //查询导购员
                rows = ComAS.QuerySalemanTarget(query, branchNo, saleId, pageIndex, pageSize, ref total);
                // When everything is loaded, the returned row count replaces total.
                if (loadAll)
                {
                    total = rows.Count;
                }
                if (rows != null && rows.Count > 0)
                {
                    res.rows.AddRange(rows);
                }
                res.total = total;
                return res;
            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
                return res;
            }
        }

        /// <summary>
        /// 根据编码查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<VipSaleManSalePlanDTO> QuerySalemanTargetById([FromBody] JObject data)
        {
            // Looks up salesperson targets by code and reports the match count. Exactly one match
            // returns it in data with count 1. Several matches return data null with count set,
            // for example count 2, so the client can tell an ambiguous code from a missing one. No
            // match gives data null and count 0 without a message.
            QueryOneResponseDTO<VipSaleManSalePlanDTO> res = new QueryOneResponseDTO<VipSaleManSalePlanDTO>();
            try
            {
                if (data == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "data");
                    return res;
                }
                if (data["id"] == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "id");
                    return res;
                }
                var id = data["id"].ToObject<string>();
                // Trim is used only for this blank check; the id is sent to ComAS untrimmed.
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    res.success = false;
                    res.message = string.Format("请输入编码！", id);
                    return res;
                }
                IList<VipSaleManSalePlanDTO> result = ComAS.QuerySalemanTargetById(id);
                if (result != null && result.Count > 0)
                {
                    if (result.Count > 1)
                    {
                        res.data = null;
                        res.count = result.Count;
                    }
                    else
                    {
                        res.data = result[0];
                        res.count = result.Count;
                    }
                }
                else
                {
                    res.data = null;
                    res.count = 0;
                }
                return res;
            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
                return res;
            }
        }



        /// <summary>
        /// 常用分类查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>

        [HttpPost]
        public QueryListResponseDTO<ItemClsDTO> QueryClsList([FromBody] JObject data)
        {
            // The body is ignored; item classes are looked up for the current operator only.
            QueryListResponseDTO<ItemClsDTO> res = new QueryListResponseDTO<ItemClsDTO>();
            try
            {
                List<ItemClsDTO> rows = ComAS.QueryItemCls(CurrentOperId);
                // data is replaced only when classes exist, and success is set to true either way.
                if (rows.Count > 0)
                {
                    res.data = rows;
                }
                res.success = true;
                return res;
            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
                return res;
            }
        }

        /// <summary>
        /// 常用二级分类查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryListResponseDTO<ItemClsDTO> MQuerySubclass([FromBody] JObject data)
        {
            // Returns the subclasses under the given Subclass value; success is set true only when
            // rows are found, so an empty result keeps the DTO's initial success.
            QueryListResponseDTO<ItemClsDTO> res = new QueryListResponseDTO<ItemClsDTO>();
            try
            {
                if (data == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "data");
                    return res;
                }
                if (data["Subclass"] == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "Subclass");
                    return res;
                }
                // ToString on a JSON value accepts a string or a number, so 12 and "12" both give
                // "12".
                string Subclass = data["Subclass"].ToString();
                List<ItemClsDTO> rows = ComAS.QuerySubclass(Subclass);
                if (rows.Count > 0)
                {
                    res.success = true;
                    res.data = rows;
                }

            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
                return res;
            }
            // The single return after the try covers both found and empty results.
            return res;
        }


        /// <summary>
        /// 商品—模糊查询条码/助记符
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryListResponseDTO<MItemDTO> MQueryItemsNew([FromBody] JObject data)
        {
            // Builds a parameter dictionary from the body, adds filters chosen by transNo, and
            // returns matching items for the current operator and branch, sorted by item_no.
            QueryListResponseDTO<MItemDTO> res = new QueryListResponseDTO<MItemDTO>();
            try
            {
                if (data == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "data");
                    return res;
                }
                // searchVal, topNum and transNo are read without a presence check, unlike the
                // optional fields after them.
                string searchVal = data["searchVal"].ToObject<string>();
                string topNum = data["topNum"].ToObject<string>();
                string supNo = data["supNo"] == null ? null : data["supNo"].ToObject<string>();
                string transNo = data["transNo"].ToObject<string>();
                // branchNo starts empty, so the branchNo key is added with an empty string when
                // the field is absent.
                string branchNo = string.Empty;
                string pageIndex = data["pageIndex"] == null ? null : data["pageIndex"].ToObject<string>();
                // 子分类含义：目前针对断码商品进行统计【核心参数：1.折扣-select_did【0-99】 and 2.当前时间-sysdate in 开始时间和结束时间之间】
                string Subclass = data["Subclass"] == null ? null : data["Subclass"].ToObject<string>();
                string ItemCls = data["cls"] == null ? null : data["cls"].ToObject<string>();
                if (data["branchNo"] != null)
                {
                    branchNo = data["branchNo"].ToObject<string>();
                }
                string d_branchNo = string.Empty; 
                if (data["d_branchNo"] != null)
                {
                    d_branchNo = data["d_branchNo"].ToObject<string>();
                }

                // Keys are added only for fields the client sent, so ComAS can see which filters
                // were given.
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("searchVal", searchVal);
                param.Add("topNum", topNum);
                if (supNo != null)
                {
                    param.Add("supNo", supNo);
                }
                if (branchNo != null)
                {
                    param.Add("branchNo", branchNo);
                }
                // pageIndex and Subclass are keyed on the field being present, so an explicit JSON
                // null still adds its key with a null value.
                if (data["pageIndex"] != null)
                {
                    param.Add("pageIndex", pageIndex);
                }
                if (data["Subclass"] != null)
                {
                    param.Add("Subclass", Subclass);
                }
                if (ItemCls != null)
                {
                    param.Add("ItemCls", ItemCls);
                }
                // For PO, PI and RO, when supitem_ctrl is not "1" an existing supNo is blanked but
                // kept as a key. Example: transNo "PO", supNo "S01", supitem_ctrl "0" sends supNo
                // "" and transNo "PO".
                if (transNo == "PO" || transNo == "PI" || transNo == "RO")
                {
                    if (this._sysSetting.GetSystemValByVarId("supitem_ctrl", "0", true) != "1")
                    {
                        if (param.ContainsKey("supNo"))
                        {
                            param["supNo"] = "";
                        }
                    }
                    param.Add("transNo", transNo);
                }
                else if (transNo == "Scale")
                {
                    // Scale adds measureFlag "1,2" and does not pass transNo.
                    param.Add("measureFlag", "1,2");
                }
                else if (transNo == "DO" || transNo == "PI")
                {
                    // For DO, the destination branch from d_branchNo is added, empty when absent,
                    // together with transNo. Any other transNo adds no keys and is not passed on.
                    param.Add("dBranchNo", d_branchNo);
                    param.Add("transNo", transNo);
                }

                List<MItemDTO> rows = new List<MItemDTO>();
                rows = ComAS.MQueryItemsNew(param, this.CurrentOperId, this.CurrentBranchNo);
                if (rows != null && rows.Count > 0)
                {
                    rows = rows.OrderBy(t => t.item_no).ToList();
                    res.data.AddRange(rows);
                }
                else
                {
                    // With no rows, data is null and the message either is generic or names the
                    // searched text.
                    res.data = null;
                    if (searchVal == "")
                    {
                        res.message = string.Format("不存在相应的商品！", searchVal);
                    }
                    else
                    {
                        res.message = string.Format("商品【{0}】不存在！", searchVal);
                    }
                }
                return res;
            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
                return res;
            }
        }

        /// <summary>
        /// 导出错误单据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public ExportResponseDTO ExportDetailError([FromBody] JObject data)
        {
            // Uses sheetNo for the file name, or sheetType when sheetNo is absent, or an empty
            // string when both are absent.
            string sheetNo = string.Empty;
            if (data["sheetNo"] != null)
            {
                sheetNo = data["sheetNo"].ToObject<string>();
            }
            else {
                sheetNo = (data["sheetType"] == null) ? ("") : (data["sheetType"].ToObject<string>());
            }
            // The name has the form sheetNo_error_yyyy-MM-dd_HHmmss.xlsx with a 24-hour time, so
            // two exports of the same sheet in one second get the same name.
            string fileName = string.Format("{0}_error_{1:yyyy-MM-dd_HHmmss}.xlsx", sheetNo, DateTime.Now);
            //--登录人编号
            string operId = string.Empty;
            //--分店编号
            string branchNo = string.Empty;
            ExportResponseDTO res = new ExportResponseDTO();
            // The rows to export come from the body as DetailError objects, and an empty or null
            // list stops the action before any directory or file is touched.
            List<DetailError> exportrows = data["exportRows"].ToObject<List<DetailError>>();
            if (exportrows == null || exportrows.Count == 0)
            {
                res.success = false;
                res.filePath = string.Empty;
                res.message = "没有查询到任何数据";
                return res;
            }
            // Only sheetNo can bring invalid characters, since the time part uses digits, dashes
            // and underscores; path separators are among the rejected characters.
            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                res.success = false;
                res.filePath = string.Empty;
                res.message = "单据编号包含无效字符";
                return res;
            }
            string dirFullName = GenerateExportDir();
            // fileURL is the physical path the file is written to, while filePath is the relative
            // path under the export folder returned to the client.
            string fileURL = dirFullName + "\\" + fileName;
            string filePath = _exportDirName + "/" + fileName;
            // The action has no try block, so an error while writing the workbook reaches the
            // caller.
            ExcelHelper.GenerateExcel<DetailError>(exportrows, fileURL);
            res.success = true;
            res.filePath = filePath;
            res.message = string.Empty;
            return res;
        }

        /// <summary>
        /// Maps the export folder under the site root to a physical path, which needs a current
        /// HTTP request. The folder is created on first use with an allow Modify rule for
        /// IIS_IUSRS; an existing folder is returned unchanged. It is virtual so a subclass can
        /// point exports elsewhere.
        /// </summary>
        public virtual string GenerateExportDir()
        {
            string dirFullName = HttpContext.Current.Server.MapPath("~/" + _exportDirName);
            if (!Directory.Exists(dirFullName))
            {
                DirectoryInfo dir = Directory.CreateDirectory(dirFullName);
                //添加访问权限（IIS_IUSRS为组件服务的组用户）
                DirectorySecurity dirSec = new DirectorySecurity();
                dirSec.AddAccessRule(new FileSystemAccessRule("IIS_IUSRS", FileSystemRights.Modify, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
                //设置安全访问类型
                dir.SetAccessControl(dirSec);
            }
            return dirFullName;
        }




        /// <summary>
        /// 根据编码查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public QueryOneResponseDTO<CertBagDTO> QueryCertBagById([FromBody] JObject data)
        {
            // Looks up a coupon bag by id with the same count rules as the salesperson lookup by
            // code, but a missing bag also gets a message naming the id.
            QueryOneResponseDTO<CertBagDTO> res = new QueryOneResponseDTO<CertBagDTO>();
            try
            {
                if (data == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "data");
                    return res;
                }
                if (data["id"] == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "id");
                    return res;
                }
                var id = data["id"].ToObject<string>();
                if (string.IsNullOrEmpty(id.Trim()))
                {
                    res.success = false;
                    res.message = string.Format("请输入券包编号！", id);
                    return res;
                }
                IList<CertBagDTO> result = ComAS.QueryCertBagById(id);
                if (result != null && result.Count > 0)
                {
                    if (result.Count > 1)
                    {
                        res.data = null;
                        res.count = result.Count;
                    }
                    else
                    {
                        res.data = result[0];
                        res.count = result.Count;
                    }
                }
                else
                {
                    res.data = null;
                    res.count = 0;
                    // Only this not-found case sets a message; a multiple match returns data null
                    // and the count without one.
                    res.message = string.Format("券包【{0}】不存在！", id);
                }
                return res;
            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
                return res;
            }
        }




        #endregion
        [HttpPost]
        public GridResponseDTO<CertBagDTO> QueryCertBags([FromBody] JObject data)
        {
            // Lists coupon bags matching query with the same required rows and page and the same
            // loadAll rule as the other grid queries.
            GridResponseDTO<CertBagDTO> res = new GridResponseDTO<CertBagDTO>();
            try
            {
                if (data == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "data");
                    return res;
                }
                if (data["rows"] == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "rows");
                    return res;
                }
                if (data["page"] == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "page");
                    return res;
                }
                int? pageSize = data["rows"].ToObject<int?>();
                int? pageIndex = data["page"].ToObject<int?>();
                var loadAll = data["loadAll"] != null ? data["loadAll"].ToObject<bool>() : false;
                pageSize = loadAll ? default(int?) : pageSize;
                pageIndex = loadAll ? default(int?) : pageIndex;

                var query = data["query"] == null ? "" : data["query"].ToObject<string>();

                int total = 0;
                List<CertBagDTO> rows = new List<CertBagDTO>();
                rows = ComAS.QueryCertBags(query, pageIndex, pageSize, ref total);
                if (loadAll)
                {
                    total = rows.Count;
                }
                if (rows != null && rows.Count > 0)
                {
                    res.rows.AddRange(rows);
                }
                res.total = total;
                return res;


            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
                return res;
            }

        }

        //短信-查询默认短信充值到期提醒


        public QueryOneResponseDTO <AutoMessSettingDTO > QueryAutoMessSetting([FromBody] JObject data)
        {



            // The body is ignored; the stored auto-message setting is returned as it comes from
            // ComAS, with success true.
            QueryOneResponseDTO<AutoMessSettingDTO> res = new QueryOneResponseDTO<AutoMessSettingDTO>();
            try
            {
                AutoMessSettingDTO dto = ComAS.QueryAutoMessSetting();
                res.data = dto;
                res.success = true;
            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
                
            }
            return res;
        }


        public QueryOneResponseDTO<AutoMessSettingDTO> SendMessageByJxt([FromBody] JObject data)
        {
            // Sends a text message after checking that title, phone and content are each present
            // and non-empty, in that order; the first missing one returns its own message.
            QueryOneResponseDTO<AutoMessSettingDTO> res = new QueryOneResponseDTO<AutoMessSettingDTO>();
            try
            {
                if (data == null)
                {
                    res.success = false;
                    res.message = string.Format(Message.ArgNull, "data");
                    return res;
                }

                var NoteTitle = data["NoteTitle"] == null ? "" : data["NoteTitle"].ToObject<string>();
                if (NoteTitle == "")
                {
                    res.success = false;
                    res.message = string.Format("短信标题不能为空", "data");
                    return res;
                }
                var NotePhone = data["NotePhone"] == null ? "" : data["NotePhone"].ToObject<string>();
                if (NotePhone == "")
                {
                    res.success = false;
                    res.message = string.Format("手机号码不能为空", "data");
                    return res;
                }
                var NoteContent = data["NoteContent"] == null ? "" : data["NoteContent"].ToObject<string>();
                if (NoteContent == "")
                {
                    res.success = false;
                    res.message = string.Format("发送内容不能为空", "data");
                    return res;
                }
                string resmsg ="";
                // ComAS reports the outcome as a bool and its reason through resmsg, which is
                // copied to the response only when sending failed.
                bool result = ComAS.SendMessageByJxt(NoteContent, NotePhone, ref resmsg);
                res.success = result;
                if (!result) {
                    res.message = resmsg;
                }
            }
            catch (Exception ex)
            {
                res.success = false;
                res.message = ex.Message;
            }
            return res;
        }


    }
}
