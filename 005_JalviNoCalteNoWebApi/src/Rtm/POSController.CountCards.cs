/*
 * Exposes the JiCi operations of the point-of-sale controller as HTTP POST actions, and each
 * action hands its work to one call on bll. Read actions return DataTable or DataSet results as
 * strings made by DataTableConvertor.ToBinaryString or DataSetConvertor.ToBinaryString. Single
 * objects are returned as strings made by serizer.Serialize. Write actions read their payload with
 * GetPostData into a DTO, split it into models and tables, and return bll's bool, int, string or
 * Result value as it stands. The actions differ in how they handle errors: some log and return a
 * fallback value, and others let exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Http;
using JalviNo.CalteNo.Application;
using JalviNo.CalteNo.Entity.Base;
using JalviNo.CalteNo.Entity.Employee;
using JalviNo.CalteNo.Entity.Promotion;
using JalviNo.CalteNo.Entity.POS;
using JalviNo.CalteNo.Entity.POS.DTO;
using JalviNo.CalteNo.Entity.Blog;
using JalviNo.CalteNo.Domain.Member;
using JalviNo.CalteNo.Entity.Member;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.WEBSERVICE.Model;
using JalviNo.eShop.PosModel.Sales;
using JalviNo.eShop.PosModel.common;
using ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.Common.Security;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application.Core;
using Newtonsoft.Json;
using Evmetor.Payments.WebApi.Client;
using JalviNo.eShop.FrameWorkLib.BillRule;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    public partial class POSController : POSControllerBase
    {

        /// <summary>
        /// Returns the package list for one branch as a converted table named "SheetMaster". The
        /// same name is reused by several other list actions in this file, so clients reading those
        /// results see a single table name for all of them.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetJiCiPackageList(string package_id, string branchNo)
        {
            DataTable dt = null;

            dt = bll.GetJiCiPackageList(package_id,branchNo);
            // The name is assigned without a null check, unlike GetJiciPackagePlanList further
            // down.
            dt.TableName = "SheetMaster";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Converts the whole DataSet that bll returns, so the table names inside it are set by bll
        /// and not here. Only package_no and stockNo are forwarded.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetJiCiPackageDetailByPackageNo(string package_no, string stockNo, string sheetNo)
        {
            DataSet ds = null;

            ds = bll.GetJiCiPackageDetailByPackageNo(package_no, stockNo);

            return JalviNo.eShop.PosModel.common.DataSetConvertor.ToBinaryString(ds);
        }

        /// <summary>
        /// Returns the transfer detail table with whatever name bll gave it, because no TableName
        /// is set before conversion.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetJiCiPackageDetailTransfer(string package_no, string sheetNo)
        {
            DataTable dt = bll.GetJiCiPackageDetailTransfer(package_no, sheetNo);
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Same shape as GetJiCiPackageDetailTransfer, but it calls the Ys variant on bll with the
        /// same two arguments.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetJiCiPackageDetailTransferYs(string package_no, string sheetNo)
        {
            DataTable dt = bll.GetJiCiPackageDetailTransferYs(package_no, sheetNo);
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }


        /// <summary>
        /// Returns every table of the return-order DataSet for a sheet, converted in one string.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public string GetJiCiPackageRetOrderDetailBySheetNo(string sheet_no)
        {
            DataSet ds = null;
            ds = bll.GetJiCiPackageRetOrderDetailBySheetNo(sheet_no);

            return JalviNo.eShop.PosModel.common.DataSetConvertor.ToBinaryString(ds);
        }

        /// <summary>
        /// A single payload holds both the return-order model and its checkdata. The two are passed
        /// to bll separately, together with flow_no from the request parameters.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Other)]
        public bool JiCiPackageRetOrder(string flow_no)
        {
            // Deserialization through GetPostData happens outside any try block, so a malformed
            // payload surfaces as an exception from this action.
            JalviNo.eShop.PosModel.common.CheckdataAndModDto<JiCiPackageRetOrderDTO> checkdataAndModDto
                = GetPostData<JalviNo.eShop.PosModel.common.CheckdataAndModDto<JiCiPackageRetOrderDTO>>();
            JiCiPackageRetOrderDTO mod = checkdataAndModDto.mod;
            return bll.JiCiPackageRetOrder(mod, flow_no, checkdataAndModDto.checkdata);
        }


        /// <summary>
        /// The includeZeroCount flag is passed straight through to bll, which decides whether plan
        /// rows with a zero count are included.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetJiciPackagePlanList(string sheetNo, bool includeZeroCount,string branchNo)
        {
            DataTable dt = bll.GetJiciPackagePlanList(sheetNo, includeZeroCount, branchNo);
            // The table is renamed only when bll returned one, and a null result still reaches
            // ToBinaryString unchanged.
            if (dt != null)
            {
                dt.TableName = "GetJiciPackagePlanList";
            }

            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Lists JiCi entries that a card can exchange at a branch. The isNow flag is forwarded
        /// unchanged to bll.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetJiCiForExchange(string branchNo, string cardId,bool isNow)
        {
            DataTable dt = bll.GetJiCiForExchange(branchNo, cardId, isNow);
            if (dt != null)
            {
                dt.TableName = "GetJiCiForExchange";
            }

            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Exchanges JiCi entries for a store. The payload holds a sale-flow model (modOne), a
        /// stored model (modTwo) and a DataTable, and all three go to bll along with storeNo.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public bool JiCiExchange(string storeNo)
        {
            JalviNo.eShop.PosModel.common.TwoModelAndDataTableDto<EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored_saleflow,
                EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored>
                twoModelAndDataTableDto =
                GetPostData<JalviNo.eShop.PosModel.common.TwoModelAndDataTableDto<EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored_saleflow,
                    EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored>>();


            EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored_saleflow mod = twoModelAndDataTableDto.modOne;
            EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored modTwo = twoModelAndDataTableDto.modTwo;
            DataTable dataTable = twoModelAndDataTableDto.dataTable;
            // The bool from bll is the only outcome reported to the caller, and no exception is
            // caught here.
            bool result = bll.JiCiExchange(storeNo, mod, modTwo, dataTable);
            return result;
        }

        /// <summary>
        /// Same null-guarded naming pattern as GetJiCiForExchange, but filtered by branch and card
        /// only.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetJiCiForTransfer(string branchNo,string cardId)
        {
            DataTable dt = bll.GetJiCiForTransfer(branchNo, cardId);
            if (dt != null)
            {
                dt.TableName = "GetJiCiForTransfer";
            }

            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Transfers a single JiCi entry. It reads the same two-model DTO type as JiCiExchange and
        /// forwards the two models with storeNo and flowNo.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public bool JiCiTransfer(string storeNo, string flowNo)
        {
            JalviNo.eShop.PosModel.common.TwoModelAndDataTableDto<EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored_saleflow,
                EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored>
                twoModelAndDataTableDto =
                GetPostData<JalviNo.eShop.PosModel.common.TwoModelAndDataTableDto<EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored_saleflow,
                    EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored>>();


            EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored_saleflow mod = twoModelAndDataTableDto.modOne;
            EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored modTwo = twoModelAndDataTableDto.modTwo;
            bool result = bll.JiCiTransfer(storeNo, flowNo, mod, modTwo);
            return result;
        }


        /// <summary>
        /// Batch form of JiCiTransfer: modOne and modTwo are lists here, so several sale-flow and
        /// stored records go to bll in one call.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public bool JiCiPackageTransfer(string storeNo, string flowNo)
        {
            JalviNo.eShop.PosModel.common.TwoModelAndDataTableDto<List<EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored_saleflow>,
                List<EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored>>
                twoModelAndDataTableDto =
                GetPostData<JalviNo.eShop.PosModel.common.TwoModelAndDataTableDto<List<EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored_saleflow>,
                    List<EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored>>>();


            List<EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored_saleflow> mod = twoModelAndDataTableDto.modOne;
            List<EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_stored> modTwo = twoModelAndDataTableDto.modTwo;
            bool result = bll.JiCiPackageTransfer(storeNo, flowNo, mod, modTwo);
            return result;
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetServerProjectsList(string serverId)
        {
            DataTable dt = null;
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Unlike the table-returning actions, this one serializes a single t_rm_vip_storedinfo
        /// object with serizer, so the client receives that object's serialized form rather than a
        /// binary table string.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetJiCiPlanInfo(string server_no, string branch_no)
        {
            t_rm_vip_storedinfo info = null;
            info = bll.GetJiCiPlanInfo(server_no, branch_no);
            string returnStr = serizer.Serialize(info);


            return returnStr;
        }

        /// <summary>
        /// Table form of GetJiCiPlanInfo, filtered by branch as well. Its result is named
        /// "GetJiCiPlanInfoDt" before conversion.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetJiCiPlanInfoDt(string server_no, string branchNo)
        {
            DataTable dt = null;
            dt = bll.GetJiCiPlanInfoDt(server_no, branchNo);
            dt.TableName = "GetJiCiPlanInfoDt";

            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Returns a t_rm_vip_stored object serialized with serizer, keyed by server_no only.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetJiCiSheetInfo(string server_no)
        {
            t_rm_vip_stored info = null;
            info = bll.GetJiCiSheetInfo(server_no);
            string returnStr = serizer.Serialize(info);
            return returnStr;
        }

        /// <summary>
        /// 判断本张单是不是第一张记次卡
        /// </summary>
        /// <param name="sheet_no"></param>
        /// <param name="isfirst"></param> 
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]

        public bool IsJiCiSheetFirst(string sheet_no, bool isfirst)
        {
            // The isfirst flag is passed to bll together with the sheet number, and the bool from
            // bll is returned as given.
            bool result = false;
            result = bll.IsJiCiSheetFirst(sheet_no, isfirst);
            return result;
        }

        /// <summary>
        /// Searches sheets by number, phone, customer, approval flag, date range and branch. The
        /// results are returned as a "SheetMaster" table.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sale)]
        public string GetJiCiSheetList(string sheetNo, string telNo, string custNo,int approveFlag, string startDateStr, string endDateStr, string branchNo)
        {

            
            // Both bounds are parsed by ParseDateTime before the query, so the date strings are
            // converted before bll receives them.
            DateTime startDate = ParseDateTime(startDateStr);
            DateTime endDate = ParseDateTime(endDateStr);

            DataTable dt = null;

            dt = bll.GetJiCiSheetList(sheetNo, telNo, custNo,approveFlag, startDate, endDate, branchNo);
            dt.TableName = "SheetMaster";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }
        /// <summary>
        /// 获得记次卡消费单列表
        /// </summary>
        /// <param name="qTxt"></param>
        /// <param name="indludeZeroCount"></param>
        /// <param name="branch_no"></param>
        /// <param name="type"></param>
        /// <param name="expire"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.Sale)]
        [HttpPost]
        public string GetJiciSheetList2JiCiConsume(string qTxt, bool indludeZeroCount, string branch_no, string type,bool expire)
        {
            // Any exception, including one from bll or from naming a missing table, is logged and
            // turned into string.Empty. Callers therefore get an empty string instead of an error.
            try
            {
                DataTable dt = null;
                dt = bll.GetJiciSheetList2JiCiConsume(qTxt, indludeZeroCount, branch_no, type, expire);
                dt.TableName = "SheetMaster";
                return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return string.Empty;
            }

        }
        /// <summary>
        /// 获得记次卡消费单剩余顾客选中记次卡
        /// </summary>
        /// <param name="qTxt"></param>
        /// <param name="branch_no"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.Sale)]
        [HttpPost]
        public string GetJiciCiConsumeFlow(string qTxt, string branch_no)
        {
            // Uses the same guard as GetJiciSheetList2JiCiConsume: any failure is logged with
            // Logger.Error and string.Empty is returned.
            try
            {
                DataTable dt = null;
                dt = bll.GetJiciCiConsumeFlow(qTxt, branch_no);
                dt.TableName = "SheetMaster";
                return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return string.Empty;
            }

        }



        /// <summary>
        /// A null table from bll gives string.Empty straight away, without calling the convertor.
        /// Otherwise the table is named "PackageDetail" and converted.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Sale)]
        [HttpPost]
        public string GetPackageDetail(string packageNo)
        {
            DataTable dt = bll.GetPackageDetail(packageNo);
            if (dt == null)
            {
                return string.Empty;
            }
            dt.TableName = "PackageDetail";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Checks whether a stored record exists for a card, server number and branch. The bool
        /// comes straight from bll.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]

        public bool IsVipStoredExists(string card_no, string server_no, string branchNo)
        {
            bool isExisted = bll.IsVipStoredExists(card_no, server_no, branchNo);
            return isExisted;

        }


        /// <summary>
        /// Same null-guarded naming pattern as GetJiciPackagePlanList, with the table named
        /// "GetJiciPlan".
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetJiCiPlan(string server_no, string branch_no)
        {
            DataTable dt = bll.GetJiCiPlan(server_no, branch_no);

            if (dt != null)
            {
                dt.TableName = "GetJiciPlan";
            }
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }


        /// <summary>
        /// Any exception from bll is logged through SaveErrorLog with only its message, and the
        /// action then returns 0. A zero result can therefore mean either a real zero amount or a
        /// failed call.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public decimal GetJiciTcAmount(string sheetNo, int count)
        {
            decimal amount = 0;
            try
            {
                amount = bll.GetJiciTcAmount(sheetNo, count);
                return amount;
            }
            catch (Exception ex)
            {
                SaveErrorLog(ex.Message);
            }
            return 0;
        }

        /// <summary>
        /// Returns the consumption records of a card for one server number and branch. The table is
        /// named only when bll returned one.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetJiCiConsumeList(string card_id, string server_no, string branchNo)
        {
            DataTable dt = bll.GetJiCiConsumeList(card_id, server_no, branchNo);

            if (dt != null)
            {
                dt.TableName = "GetJiCiConsumeList";
            }
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }


        /// <summary>
        /// Returns the stored items of a sheet for a stock number as a table named "SheetDetail".
        /// </summary>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetJiciStoreItemFromSheet(string sheetNo, string stockNo)
        {
            DataTable dt = bll.GetJiciStoreItemFromSheet(sheetNo, stockNo);
            dt.TableName = "SheetDetail";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }


        /// <summary>
        /// 按单号模糊检索
        /// </summary>
        /// <param name="qTxt"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetJiciSheetQuickJiCiConsume(string qTxt, bool indludeZeroCount, string jcNo, string branchNo)
        {
            // Passes the search text, the zero-count flag, jcNo and the branch to bll, and returns
            // the matches as a "SheetMaster" table.
            DataTable dt = null;
            dt = bll.GetJiciSheetQuickJiCiConsume(qTxt, indludeZeroCount, jcNo, branchNo);
            dt.TableName = "SheetMaster";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// 记次卡-退
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <param name="ref_flow_id"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetJiciSheetQuickJiCiConsumeReturn(string sheetNo, string ref_flow_id, string branchNo)
        {
            // Looks up rows for a sheet and ref_flow_id in a branch, and returns them under the
            // same "SheetMaster" name.
            DataTable dt = null;
            dt = bll.GetJiciSheetQuickJiCiConsumeReturn(sheetNo, ref_flow_id, branchNo);
            dt.TableName = "SheetMaster";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// On failure the message is logged and the method falls through to conversion anyway. The
        /// caller then receives the converted form of whatever dt held at that point, which is null
        /// if bll threw.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetJiShiInfos(string branchNo)
        {
            DataTable dt = null;
            try
            {
                dt = bll.GetJiShiInfos(branchNo);
                dt.TableName = "JishiInfo";
            }
            catch (Exception ex)
            {
                SaveErrorLog(ex.Message);
            }
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Returns the int from bll, or 0 when bll throws, after logging the message through
        /// SaveErrorLog.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public int WriteTechInfoFlow()
        {

            // The posted DataTable is read before the try block, so errors from GetPostData are
            // not caught by this method.
            DataTable dt = GetPostData<DataTable>();

            try
            {
                return bll.WriteTechInfoFlow(dt);
            }
            catch (Exception ex)
            {
                SaveErrorLog(ex.Message);
            }
            return 0;


        }

        /// <summary>
        /// Single-model update: only the t_rm_vip_stored header is sent, and bll's int result is
        /// returned unchanged.
        /// </summary>
        [Trace(TraceLevel = TraceLevel.Sale)]
        [HttpPost]
        public int UpJiCiSheet()
        {
            t_rm_vip_stored mod = GetPostData<t_rm_vip_stored>();
            return bll.UpJiCiSheet(mod);
        }
        /// <summary>
        /// 更新单据
        /// </summary>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.Sheet)]
        [HttpPost]
        public Result<int> UpJiCiSheet2()
        {
            
            // Unlike UpJiCiSheet, the payload also carries a DataTable. Header and table go to the
            // two-argument bll overload, which returns a Result<int>.
            JalviNo.eShop.PosModel.common.ModelAndDTDto<t_rm_vip_stored> mod = GetPostData<JalviNo.eShop.PosModel.common.ModelAndDTDto<t_rm_vip_stored>>();
            t_rm_vip_stored info = mod.mod;
            DataTable dt = mod.dataTable;
            return bll.UpJiCiSheet(info, dt);
        }

        /// <summary>
        /// Shares its bll call with ApproveJiCiSheetWithPay. This version passes an empty string in
        /// the last argument position where that action passes payway.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sale)]
        public int ApproveJiCiSheet(string sheetNo, string operId, string flow_no, string pay_card, string other1, string other)
        {
            return bll.ApproveJiCiSheet(sheetNo, operId, flow_no, pay_card, other1, other, "");
        }

        /// <summary>
        /// The posted request is handed to bll whole. Any exception is logged and reported through
        /// the Result with SetSysError and a fixed message, rather than thrown to the client.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public Result<int> ApproveJiCiSheet2()
        {
            // The request is read before the try block, so a failure in GetPostData is not turned
            // into a Result error.
            ApproveJiCiSheetRequest mod = GetPostData<ApproveJiCiSheetRequest>();
            var result = new Result<int>();
            try
            {
                result.Data = bll.ApproveJiCiSheet2(mod);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                result.SetSysError("操作失败，请稍后再尝试！");
            }
            return result;
        }


        /// <summary>
        /// Same as ApproveJiCiSheet, except that the caller's payway is forwarded as the last
        /// argument.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sale)]
        public int ApproveJiCiSheetWithPay(string sheetNo, string operId, string flow_no, string pay_card, string other1, string other,string payway)
        {
            return bll.ApproveJiCiSheet(sheetNo, operId, flow_no, pay_card, other1, other,payway);
        }

        /// <summary>
        /// Deletes a sheet by number and returns bll's int result with no handling of its own.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sale)]
        public int DelJiCiSheet(string sheetNo)
        {
            return bll.DelJiCiSheet(sheetNo);
        }

        /// <summary>
        /// Single-model add: the posted header goes to bll, and the string that bll returns is
        /// passed back to the caller.
        /// </summary>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sale)]
        public string AddJiCiSheet()
        {
            t_rm_vip_stored mod = GetPostData<t_rm_vip_stored>();
            return bll.AddJiCiSheet(mod);

        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public Result<string> AddJiCiSheet2()
        {
            // The payload carries the sheet header plus a detail DataTable, which are split here
            // before the call.
            JalviNo.eShop.PosModel.common.ModelAndDTDto<t_rm_vip_stored> mod = GetPostData<JalviNo.eShop.PosModel.common.ModelAndDTDto<t_rm_vip_stored>>();
            t_rm_vip_stored info = mod.mod;
            DataTable detailTable = mod.dataTable;
            // Calls the four-argument overload with an empty string and a null transaction typed
            // as IDbTransaction, so no transaction from the caller is supplied.
            return bll.AddJiCiSheet(info, detailTable, "", (IDbTransaction)null);

        }
        /// <summary>
        /// 批量保存记次卡单据
        /// </summary>
        /// <returns></returns>
        public Result<string> MutiStoredSave(string branch_no)
        {
            // Posts a list of t_rm_vip_stored_ext records and saves them with the branch number in
            // one bll call, returning its Result<string>.
            var mod = GetPostData<List<t_rm_vip_stored_ext>>();
            return bll.MutiStoredSave(mod, branch_no);
        }

        public string JiCiConsumeQuery(string cust_id)
        {
            // Converts bll's table directly, without naming it first and without a null check.
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(bll.JiCiConsumeQuery(cust_id));
        }
        /// <summary>
        /// 检查单据状态
        /// </summary>
        /// <param name="card_id"></param>
        /// <param name="server_no"></param>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public Result<bool> CheckJiCiSheet(string card_id, string server_no, string sheetNo)
        {
            // Passes card, server number and sheet number to bll and returns its Result<bool> as
            // is.
            return bll.CheckJiCiSheet(card_id, server_no, sheetNo);
        }

        /// <summary>
        /// 检查单开单日期
        /// </summary>
        /// <param name="server_no"></param>
        /// <returns></returns>
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public Result<bool> CheckJiCiDate(string server_no)
        {
            // Checks by server number only, and returns the Result<bool> from bll.
            return bll.CheckJiCiDate(server_no);
        }
        /// <summary>
        /// 检查单据状态
        /// </summary>
        /// <param name="card_id"></param>
        /// <param name="server_no"></param>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        [Trace(TraceLevel = TraceLevel.Sheet)]
        [HttpPost]
        public Result<bool> CheckJiCiSheetUsingCustNo(string card_id, string server_no,string sheetNo)
        {
            // Same parameters as CheckJiCiSheet, but routed to a different bll method.
            return bll.CheckJiCiSheetUsingCustNo(card_id, server_no, sheetNo);
        }
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public int AddJiCiPlan()
        {
            // The posted t_rm_vip_storedinfo is handed to bll to add a plan, and the int result is
            // returned.
            t_rm_vip_storedinfo mod = GetPostData<t_rm_vip_storedinfo>();
            return bll.AddJiCiPlan(mod);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public bool isJiCiPlanExist(string serverNo)
        {
            // Returns whether a plan exists for the server number, as decided by bll.
            return bll.isJiCiPlanExist(serverNo);
        }



        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetJiCiPlanList(string serverNo, string branchNo)
        {
            DataTable dt = null;
            // Uses the two-argument GetJiCiPlanList, filtering by both server and branch.
            // GetJiCiPlanListByBranchNo uses the one-argument overload instead.
            dt = bll.GetJiCiPlanList(serverNo, branchNo);
            dt.TableName = "SheetMaster";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }


        [Trace(TraceLevel = TraceLevel.Sheet)]
        [HttpPost]

        public Result<t_rm_vip_storedinfo> GetJiCiPlanInfoByServerNo(string serverNo)
        {       
                // Returns bll's Result<t_rm_vip_storedinfo> unchanged, without converting it to a
                // string.
                return bll.GetJiCiPlanInfoByServerNo(serverNo);
        }
        

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]
        public string GetJiCiPlanListByBranchNo(string branchNo)
        {
            DataTable dt = null;
            // If bll or the naming step throws, the message is logged and the final line converts
            // dt, which may still be null at that point.
            try
            {
                // Single-argument overload of GetJiCiPlanList, filtered by branch only.
                dt = bll.GetJiCiPlanList(branchNo);
                dt.TableName = "SheetMaster";
                return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);

            }
            catch (Exception ex)
            {
                SaveErrorLog(ex.Message);
            }
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }



        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Sheet)]

        public string GetJiCiPlanItems(string serverNo, string stockNo)
        {
            DataTable dt = bll.GetJiCiPlanItems(serverNo, stockNo);
            // A null table makes this action return null, which differs from GetPackageDetail's
            // empty string. Callers must handle both conventions.
            if (dt == null)
            {
                return null;
            }
            dt.TableName = "SheetItems";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.Sheet)]
        [HttpPost]

        public string GetJiCiPlanItemsPro(string serverNo, string sheetNo)
        {
            // Same null-to-null handling and "SheetItems" name as GetJiCiPlanItems, but it is
            // keyed by server number and sheet number.
            DataTable dt = bll.GetJiCiPlanItemsPro(serverNo, sheetNo);
            if (dt == null)
            {
                return null;
            }
            dt.TableName = "SheetItems";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        [Trace(TraceLevel = TraceLevel.VIP)]
        [HttpPost]
        public string GetJiCiType()
        {
            DataTable dt = null;
            // Takes no parameters, so it returns the full type table from bll, named
            // "SheetMaster".
            dt = bll.GetJiCiType();
            dt.TableName = "SheetMaster";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.VIP)]
        public string GetJiCiYearDaySum(string custno)
        {
            DataTable dt = null;
            // Returns the yearly and daily totals for a customer number, also named "SheetMaster"
            // before conversion.
            dt = bll.GetJiCiYearDaySum(custno);
            dt.TableName = "SheetMaster";
            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }
    }
}
