/*
 * Exposes the counted-service (计次) card workflow of PosService as web methods. These cover
 * creating package agreements and card sheets, approving, updating and deleting them, reading
 * plans, items and consumption history, and recording consumption, exchange and refunds. Every
 * method forwards its arguments to PosServiceBll, either by creating a new instance for that call
 * or through the ExecuteMethod wrapper, and keeps no state of its own between calls. Methods that
 * create the instance themselves mostly catch any exception, log its message with SaveErrorLog and
 * fall back to null, false or 0, so callers must treat those values as possible failures. Returned
 * DataTables are given a TableName first, because a web service cannot serialize an unnamed
 * DataTable.
 */
using AjaxPro;
using Newtonsoft.Json;
using JalviNo.CalteNo.PublicComponent;
using JalviNo.CalteNo.PublicComponent.WXFunction;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.BUS;
using EVMETOR.ISHOP4.Common;
using EVMETOR.ISHOP4.Common.BaseFactory;
using EVMETOR.ISHOP4.Common.Enums;
using EVMETOR.ISHOP4.Common.Enums.Config;
using EVMETOR.ISHOP4.Common.Enums.Vip;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.WEBSERVICE;
using EVMETOR.ISHOP4.WEBSERVICE.Common;
using EVMETOR.ISHOP4.WEBSERVICE.Entity;
using EVMETOR.ISHOP4.WEBSERVICE.Model;
using EVMETOR.ISHOP4.WEBSERVICE.Model.Vip;
using EVMETOR.ISHOP4.WEBSERVICE.User;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Web.Configuration;
using System.Web.Services;
using JalviNo.CalteNo.WebApi.Models;
using EVMETOR.NG.Base.Logging;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.WebApi.Utils;
using JalviNo.CalteNo.Infrastructure;
using EVMETOR.ISHOP4.Attributes;
using EVMETOR.ISHOP4.WEBSERVICE.RC.Models;
using EVMETOR.ISHOP4.WEBSERVICE.RC.Utils;
using JalviNo.CalteNo.WebApi.Const;
using System.Web;
using JalviNo.CalteNo.Application.Core.DbContext;
using JalviNo.CalteNo.Domain;
using JalviNo.CalteNo.Domain.Core;
using JalviNo.CalteNo.Domain.Core.Entities;
using JalviNo.CalteNo.Entity.Repositories;
using JalviNo.CalteNo.Entity.Entities;
using JalviNo.eShop.PosModel.Dtos;
using JalviNo.CalteNo.Domain.Core.Identity;
using JalviNo.eShop.PosModel.Models;
using JalviNo.CalteNo.WebApi;

public partial class PosService : System.Web.Services.WebService
{
    #region 计次2.0

    
    /// <summary>
    /// 新增计次套卡协议
    /// </summary>
    /// <param name="sheetModel"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public string AddJiCiPackageSheet(t_rm_vip_stored_package sheetModel)
    {

        // The agreement model goes to AddJiCiPackageSheet inside ExecuteMethod, which hands the
        // PosServiceBll instance in as the lambda argument; the returned string is passed back
        // unchanged.
        return ExecuteMethod<string>(bll =>
        {
            return bll.AddJiCiPackageSheet(sheetModel);
        });
    }

    /// <summary>
    /// 计次套卡协议单
    /// </summary>
    /// <param name="sheetNo"></param>
    /// <param name="telNo"></param>
    /// <param name="custNo"></param>
    /// <param name="approveFlag"></param>
    /// <param name="branchNo"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.PAY)]
    public DataTable GetJiCiPackageSheetList(string sheetNo, string telNo, string custNo, int approveFlag, string branchNo)
    {
        // dt starts as null and stays the fallback, so a failed query reaches the client as null
        // after its message is logged.
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        try
        {
            dt = bll.GetJiCiPackageSheetList(sheetNo, telNo, custNo, approveFlag, branchNo);
            // "SheetMaster" is the table name used by this list and by several other sheet,
            // package and plan queries in this class; setting it on a null result throws inside
            // the try and is handled like a failed query.
            dt.TableName = "SheetMaster";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        // Reached only when the try block threw; dt then holds whatever it had at that moment,
        // which is null when the query itself failed.
        return dt;
    }

    /// <summary>
    /// 计次套餐类型
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetJiCiPackageType()
    {
        // Takes no filter and follows the same pattern as the sheet list: the table is named
        // SheetMaster, and null is returned after a logged failure.
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        try
        {
            dt = bll.GetJiCiPackageType();
            dt.TableName = "SheetMaster";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return dt;

    }

    /// <summary>
    /// 获取预售卡信息
    /// </summary>
    /// <param name="package_id"></param>
    /// <param name="branchNo"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetJiCiPackageList(string package_id, string branchNo)
    {
        // Both the package id and the branch number are forwarded unchanged; the result is named
        // SheetMaster like the other package queries.
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        try
        {
            dt = bll.GetJiCiPackageList(package_id, branchNo);
            dt.TableName = "SheetMaster";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return dt;
    }

    /// <summary>
    /// Returns a DataSet rather than a single table, so no TableName is set here and the tables
    /// keep the names the business layer gave them.
    /// </summary>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataSet GetJiCiPackageDetailByPackageNo(string package_no, string stockNo, string sheetNo = "")
    {
        PosServiceBll bll = new PosServiceBll();
        DataSet ds = null;
        try
        {
            // A number starting with "TF" is treated as a plan number. "TF0001" goes to
            // GetJiCiPackageDetailByPackagePlanNo together with sheetNo, while "P0001" goes to
            // GetJiCiPackageDetailByPackageNo and sheetNo is ignored. A null package_no throws
            // here and is logged like any other failure, returning null.
            if (package_no.StartsWith("TF"))
            {
                ds = bll.GetJiCiPackageDetailByPackagePlanNo(package_no, stockNo, sheetNo);
            }
            else
            {
                ds = bll.GetJiCiPackageDetailByPackageNo(package_no, stockNo);
            }
            return ds;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return ds;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataSet GetJiCiPackageRetOrderDetailBySheetNo(string sheet_no)
    {
        // Reads the refund-order detail of one sheet as a DataSet; a failure is logged and null is
        // returned.
        PosServiceBll bll = new PosServiceBll();
        DataSet ds = null;
        try
        {
            ds = bll.GetJiCiPackageRetOrderDetailBySheetNo(sheet_no);
            return ds;

        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return ds;
    }


    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public bool JiCiPackageRetOrder(JiCiPackageRetOrderDTO retDTO, string flow_no, string checkdata)
    {

        // The bool comes straight from the business layer, and any exception is logged and turned
        // into false, so the caller cannot tell a false result apart from an error.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.JiCiPackageRetOrder(retDTO, flow_no, checkdata);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// 获取计次办卡计划表
    /// </summary>
    /// <param name="sheetNo">办卡单号</param>
    /// <param name="includeZeroCount">是否包含计次已用完但是未完全消耗的金额记录表</param>
    /// <param name="branchNo">门店编号</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetJiciPackagePlanList(string sheetNo, bool includeZeroCount, string branchNo)
    {
        // The table is named only when it is not null, so a null result passes back through
        // ExecuteMethod without this lambda throwing.
        return ExecuteMethod<DataTable>(bll =>
        {
            // includeZeroCount is forwarded as given; per the parameter docs it controls whether
            // plans whose counts are used up but whose amount is not fully consumed are included.
            DataTable dt = bll.GetJiciPackagePlanList(sheetNo, includeZeroCount, branchNo);

            if (dt != null) dt.TableName = "GetJiciPackagePlanList";

            return dt;
        });
    }

    /// <summary>
    /// 获取可兑换的计次储值卡集合
    /// </summary>
    /// <param name="branchNo">门店编号</param>
    /// <param name="cardId">计次卡号</param>
    /// <param name="isNow">true:表示立即消费返回数据;
    /// 				False:表示查看计次消费详情，返回的数据格式略有不同</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetJiCiForExchange(string branchNo, string cardId, bool isNow)
    {
        // Same null-guarded naming as the plan list; the table takes the method's name, and isNow
        // is forwarded to choose between the two result layouts.
        return ExecuteMethod<DataTable>(bll =>
        {
            DataTable dt = bll.GetJiCiForExchange(branchNo, cardId, isNow);

            if (dt != null) dt.TableName = "GetJiCiForExchange";

            return dt;
        });
    }

    /// <summary>
    /// 计次兑换
    /// </summary>
    /// <param name="storeNo"></param>
    /// <param name="flowRet"></param>
    /// <param name="stored"></param>
    /// <param name="dtPayFlow"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public bool JiCiExchange(string storeNo, t_rm_vip_stored_saleflow flowRet, t_rm_vip_stored stored, DataTable dtPayFlow)
    {
        // Unlike the table-returning wrappers, this call passes a second argument, false, to
        // ExecuteMethod. The store number, refund flow, stored-card record and payment-flow table
        // go to JiCiExchange unchanged.
        return ExecuteMethod<bool>(bll =>
        {
            return bll.JiCiExchange(storeNo, flowRet, stored, dtPayFlow);
        }, false);
    }

    /// <summary>
    /// 获取疗程的疗法列表
    /// </summary>
    /// <param name="serverId"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetServerProjectsList(string serverId)
    {
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        return dt;
    }

    /// <summary>
    /// 获取单条计次储值卡信息（用于计次消费或退单）
    /// </summary>
    /// <param name="server_no">办卡单号（时间戳）</param>
    /// <param name="branch_no">门店编号（目前是写死的00001）</param>
    /// <returns>此对象是一个计次储值卡信息包含字段数据结构与“计次办卡表”（t_rm_vip_storedinfo）一致</returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public t_rm_vip_storedinfo GetJiCiPlanInfo(string server_no, string branch_no)
    {
        // Returns the typed t_rm_vip_storedinfo record instead of a table, so no naming is needed;
        // null comes back when the lookup throws.
        PosServiceBll bll = new PosServiceBll();
        t_rm_vip_storedinfo storeInfo = null;
        try
        {
            storeInfo = bll.GetJiCiPlanInfo(server_no, branch_no);
            return storeInfo;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return storeInfo;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    /// <summary>
    /// 获取单条计次储值卡信息DataTable（用于计次消费或退单）
    /// </summary>
    /// <param name="server_no">办卡单号（时间戳）</param>
    /// <param name="branchNo">门店编号（目前是写死的00001）</param>
    /// <returns></returns>
    public DataTable GetJiCiPlanInfoDt(string server_no, string branchNo)
    {
        // Table form of GetJiCiPlanInfo with the same two inputs; the result is named after this
        // method before it is returned.
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        try
        {
            dt = bll.GetJiCiPlanInfoDt(server_no, branchNo);
            dt.TableName = "GetJiCiPlanInfoDt";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return dt;
    }

    /// <summary>
    /// 根据单号获取计次办卡单主表的全部数据
    /// </summary>
    /// <param name="server_no">办卡单号（时间戳）</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public t_rm_vip_stored GetJiCiSheetInfo(string server_no)
    {
        // Returns the typed sheet header record for one card sheet number; null is returned after
        // a logged failure.
        PosServiceBll bll = new PosServiceBll();
        t_rm_vip_stored dsObj = null;
        try
        {
            dsObj = bll.GetJiCiSheetInfo(server_no);
            return dsObj;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
           
        }
        return dsObj;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public bool IsJiCiSheetFirst(string sheet_no, bool isfirst)
    {
        // Unlike the neighbouring methods, a failure is logged and then thrown again, so the
        // caller receives the exception rather than a fallback value.
        PosServiceBll bll = new PosServiceBll();
        bool result = false;
        try
        {
            result= bll.IsJiCiSheetFirst(sheet_no, isfirst);
            return result;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
            throw ex;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    /// <summary>
    /// 获取计次办卡主表表所有数据（查询）
    /// </summary>
    /// <param name="sheetNo">办卡单号</param>
    /// <param name="telNo">手机号</param>
    /// <param name="custNo">客户编号</param>
    /// <param name="approveFlag">审核状态（1表示查询已通过；0表示查询未通过；2表示作废；3表示退单；4有退单未结束的（包括退单未审批）；5部分退单审核完成；6部分退单审核未完成）</param>
    /// <param name="startDate">查询起始时间</param>
    /// <param name="endDate">查询结束时间</param>
    /// <returns></returns>
    public DataTable GetJiCiSheetList(string sheetNo, string telNo, string custNo, int approveFlag, DateTime startDate, DateTime endDate)
    {
        // Forwards the six filters plus an empty string as the final argument of GetJiCiSheetList.
        // The table is named without a null check, so a null result throws inside the lambda and
        // is left to ExecuteMethod.
        return ExecuteMethod<DataTable>(bll =>
        {
            DataTable dt = bll.GetJiCiSheetList(sheetNo, telNo, custNo, approveFlag, startDate, endDate, "");
            dt.TableName = "SheetMaster";

            return dt;
        });

    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetJiciSheetList2JiCiConsume(string qTxt, bool indludeZeroCount, string branchNo)
    {
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        try
        {
            // The caller's query text, zero-count flag and branch are followed by the fixed values
            // "0" and false, so this entry point always uses those two settings.
            dt = bll.GetJiciSheetList2JiCiConsume(qTxt, indludeZeroCount, branchNo, "0", false);
            dt.TableName = "SheetMaster";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return dt;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public bool IsVipStoredExists(string card_no, string server_no, string branchNo)
    {
        // The result type is inferred as bool from the lambda, so no type argument is written; the
        // card, plan and branch numbers are forwarded unchanged.
        return ExecuteMethod(bll =>
        {
            return bll.IsVipStoredExists(card_no, server_no, branchNo);
        });
    }

    /// <summary>
    /// 获取计次消费的疗法消费计划
    /// </summary>
    /// <param name="server_no">办卡单号</param>
    /// <param name="branch_no">门店编号（目前是写死的00001）</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetJiCiPlan(string server_no,string branch_no)
    {
        // The consumption plan table is named "GetJiciPlan" only when the query returned one.
        return ExecuteMethod<DataTable>(bll =>
        {
            DataTable dt = bll.GetJiCiPlan(server_no, branch_no);

            if (dt != null) dt.TableName = "GetJiciPlan";

            return dt;
        });
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public decimal GetJiciTcAmount(string sheetNo, int count)
    {
        // tcAmount starts at 0 and the catch path also returns 0, so a real zero amount and a
        // failed lookup look the same to the caller.
        PosServiceBll bll = new PosServiceBll();
        decimal tcAmount = 0;
        try
        {
            tcAmount = bll.GetJiciTcAmount(sheetNo, count);
            return tcAmount;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return 0;
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetJiCiConsumeList(string card_id, string server_no, string branchNo)
    {
        // Named only when not null, matching the other ExecuteMethod table queries; card, plan and
        // branch numbers are forwarded as given.
        return ExecuteMethod<DataTable>(bll =>
        {
            DataTable dt = bll.GetJiCiConsumeList(card_id, server_no, branchNo);

            if (dt != null) dt.TableName = "GetJiCiConsumeList";

            return dt;
        });
    }
    /// <summary>
    /// 根据计次办卡单的主单号和库房编码获取数据
    /// </summary>
    /// <param name="sheetNo">计次办卡单的主单号（查询采用的是老的办卡单：2016101913307711）</param>
    /// <param name="stockNo">库房编码（暂时不考虑：因为一档店没有库房编码）</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetJiciStoreItemFromSheet(string sheetNo,string stockNo)
    {
        // The item table is named "SheetDetail" without a null check; stockNo is forwarded even
        // though the docs say it is not yet considered.
        return ExecuteMethod<DataTable>(bll =>
        {
            var dt = bll.GetJiciStoreItemFromSheet(sheetNo, stockNo);
            dt.TableName = "SheetDetail";

            return dt;
        });
    }

    /// <summary>
    /// 计次消费获取办卡单信息
    /// </summary>
    /// <param name="qTxt"></param>
    /// <param name="indludeZeroCount"></param>
    /// <param name="jcNo"></param>
    /// <param name="branchNo"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetJiciSheetQuickJiCiConsume(string qTxt, bool indludeZeroCount, string jcNo, String branchNo)
    {
        // Four inputs are forwarded, including jcNo; the result is named SheetMaster and is null
        // after a logged failure.
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        try
        {
            dt = bll.GetJiciSheetQuickJiCiConsume(qTxt, indludeZeroCount, jcNo,branchNo);
            dt.TableName = "SheetMaster";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return dt;
    }

    /// <summary>
    /// 根据办卡单号、疗程编号和门店编号获取计次办卡退单信息
    /// </summary>
    /// <param name="sheetNo">办卡单号</param>
    /// <param name="ref_flow_id">疗程编号</param>
    /// <param name="branchNo">门店编号</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetJiciSheetQuickJiCiConsumeReturn(string sheetNo, string ref_flow_id, String branchNo)
    {
        // Looks up refund data for one sheet and one ref_flow_id within a branch; same naming and
        // fallback as the other SheetMaster queries.
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        try
        {
            dt = bll.GetJiciSheetQuickJiCiConsumeReturn(sheetNo, ref_flow_id, branchNo);
            dt.TableName = "SheetMaster";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return dt;
    }



    /// <summary>
    /// 获取技师签名信息
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public DataTable GetJiShiInfos(string branchNo)
    {
        // The technician table is named "JishiInfo" rather than SheetMaster; null comes back after
        // a failure.
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        try
        {
            dt = bll.GetJiShiInfos(branchNo);
            dt.TableName = "JishiInfo";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);

        }
        return dt;
    }

    /// <summary>
    /// 批量写入技师信息到当地数据库
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public int WriteTechInfoFlow(DataTable dt)
    {
        // retCount stays 0 when the write throws, so 0 stands for both "nothing written" and a
        // failure; otherwise it is the count from WriteTechInfoFlow.
        PosServiceBll bll = new PosServiceBll();
        int retCount = 0;
        try
        {
            retCount = bll.WriteTechInfoFlow(dt);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);

        }
        return retCount;
    }

    /// <summary>
    /// 更新计次办卡单数据
    /// </summary>
    /// <param name="mod"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP)]
    public int UpJiCiSheet(t_rm_vip_stored mod)
    {
        // Returns the count from the single-argument UpJiCiSheet, or 0 after a logged failure.
        PosServiceBll bll = new PosServiceBll();
        int retCount = 0;
        try
        {
            retCount = bll.UpJiCiSheet(mod);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return retCount;
    }

    /// <summary>
    /// 更新计次办卡单数据
    /// </summary>
    /// <param name="mod"></param>
    /// <param name="dtItems"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public int UpJiCiSheet2(t_rm_vip_stored mod, DataTable dtItems)
    {
        // The two-argument overload returns a wrapper whose Data holds the count; only that int is
        // sent back, and 0 is returned after a logged failure.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.UpJiCiSheet(mod, dtItems).Data;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return 0;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public int ApproveJiCiSheet(string sheetNo, string operId, string flow_no, string pay_card, string other1, string other)
    {
        // The last argument of ApproveJiCiSheet is an empty string here, whereas
        // ApproveJiCiSheetWithPay passes the caller's payway in that slot.
        PosServiceBll bll = new PosServiceBll();
        int retCount = 0;
        try
        {
            retCount = bll.ApproveJiCiSheet(sheetNo, operId, flow_no, pay_card, other1, other, "");
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return retCount;
    }
    /// <summary>
    /// 计次办卡单审核（无操作日志）
    /// </summary>
    /// <param name="request">审核请求</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public int ApproveJiCiSheet2(ApproveJiCiSheetRequest request)
    {
        // The whole request object goes to ApproveJiCiSheet2; the count comes back, or 0 after a
        // failure.
        PosServiceBll bll = new PosServiceBll();
        int retCount = 0;
        try
        {
            retCount = bll.ApproveJiCiSheet2(request);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return retCount;
    }

    /// <summary>
    /// 计次审核，新增付款方式
    /// </summary>
    /// <param name="sheetNo"></param>
    /// <param name="operId"></param>
    /// <param name="flow_no"></param>
    /// <param name="pay_card"></param>
    /// <param name="other1"></param>
    /// <param name="other"></param>
    /// <param name="payway"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.Center)]
    public int ApproveJiCiSheetWithPay(string sheetNo, string operId, string flow_no, string pay_card, string other1, string other, string payway)
    {
        PosServiceBll bll = new PosServiceBll();
        int retCount = 0;
        try
        {
            // Same business call as ApproveJiCiSheet, with payway in the last slot instead of an
            // empty string.
            retCount = bll.ApproveJiCiSheet(sheetNo, operId, flow_no, pay_card, other1, other, payway);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return retCount;

    }
    /// <summary>
    /// 删除计次办卡单
    /// </summary>
    /// <param name="sheetNo"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public int DelJiCiSheet(string sheetNo)
    {
        PosServiceBll bll = new PosServiceBll();
        int retCount = 0;
        try
        {
            // The deleted count is returned, or 0 when the delete throws.
            retCount = bll.DelJiCiSheet(sheetNo);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return retCount;
    }

    /// <summary>
    /// 计次办卡单新增
    /// </summary>
    /// <param name="sheetModel"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public string AddJiCiSheet(t_rm_vip_stored sheetModel)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // The string result of AddJiCiSheet is passed back; null is returned after a logged
            // failure.
            return bll.AddJiCiSheet(sheetModel);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return null;
    }

    /// <summary>
    /// 计次办卡单新增2
    /// </summary>
    /// <param name="sheetModel"></param>
    /// <param name="dtItems"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public string AddJiCiSheet2(t_rm_vip_stored sheetModel, DataTable dtItems)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Calls the AddJiCiSheet overload with the items table, an empty string and null as
            // its last two arguments, then unwraps Data from the result.
            return bll.AddJiCiSheet(sheetModel, dtItems, "", null).Data;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return null;
    }

    /// <summary>
    /// 服务器是否已经存在某个办卡单了
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public bool CheckJiCiSheet(string card_id, string server_no, string sheetNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Data of the wrapped result is the answer; false is also returned after a logged
            // failure, which the caller cannot tell apart from "not present".
            return bll.CheckJiCiSheet(card_id, server_no, sheetNo).Data;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return false;
    }

    /// <summary>
    /// 计次办卡计划新增
    /// </summary>
    /// <param name="storedinfo"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public int AddJiCiPlan(t_rm_vip_storedinfo storedinfo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Returns the int from AddJiCiPlan, or 0 after a logged failure.
            return bll.AddJiCiPlan(storedinfo);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return 0;
    }

    /// <summary>
    /// 判断疗程编号是否存在
    /// </summary>
    /// <param name="serverNo"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public bool isJiCiPlanExist(string serverNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // An exception is logged and reported as false, the same value as a plan number that
            // does not exist.
            return bll.isJiCiPlanExist(serverNo);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// 获取计次办卡计划列表
    /// </summary>
    /// <param name="serverNo"></param>
    /// <param name="branchNo"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public DataTable GetJiCiPlanList(string serverNo,string branchNo)
    {
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        try {
            // Two-argument overload for one plan number in a branch; the branch-only overload is
            // used by GetJiCiPlanListByBranchNo.
            dt=  bll.GetJiCiPlanList(serverNo, branchNo);
            dt.TableName = "SheetMaster";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return dt;
    }

    /// <summary>
    /// 根据计次办卡计划编号获取计次办卡计划详情
    /// </summary>
    /// <param name="serverNo"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public t_rm_vip_storedinfo GetJiCiPlanInfoByServerNo(string serverNo)
    {
        PosServiceBll bll = new PosServiceBll();
        try {
            // Unwraps Data from the business result; null comes back after a failure.
            return bll.GetJiCiPlanInfoByServerNo(serverNo).Data;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return null;
    }

    /// <summary>
    /// 获取计次办卡计划列表（根据门店批量拿）
    /// </summary>
    /// <param name="branchNo">门店编号</param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public DataTable GetJiCiPlanListByBranchNo(string branchNo)
    {
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        try
        {
            // Calls the one-argument GetJiCiPlanList overload, which takes only the branch number,
            // so no plan number narrows the result.
            dt = bll.GetJiCiPlanList(branchNo);
            dt.TableName = "SheetMaster";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return dt;
    }

    /// <summary>
    /// 获取计次办卡计划明细
    /// </summary>
    /// <param name="serverNo"></param>
    /// <param name="stockNo"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public DataTable GetJiCiPlanItems(string serverNo, string stockNo)
    {
        return ExecuteMethod<DataTable>(bll =>
        {
            // The items table is named "SheetItems" without a null check, so a null result throws
            // inside the lambda.
            DataTable dt = bll.GetJiCiPlanItems(serverNo, stockNo);
            dt.TableName = "SheetItems";

            return dt;
        });
    }

    /// <summary>
    /// 获取计次类型
    /// </summary>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public DataTable GetJiCiType()
    {
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        try
        {
            // Same pattern as GetJiCiPackageType: no arguments, table named SheetMaster, null
            // after a logged failure.
            dt = bll.GetJiCiType();
            dt.TableName = "SheetMaster";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return dt;
    }

    /// <summary>
    /// 获取当前用户今天、昨天、总的消费金额(金额单位：元)
    /// </summary>
    /// <param name="custno"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public DataTable GetJiCiYearDaySum(string custno)
    {
        PosServiceBll bll = new PosServiceBll();
        DataTable dt = null;
        try
        {
            // The customer number is forwarded; the summary table is named SheetMaster like the
            // sheet queries.
            dt = bll.GetJiCiYearDaySum(custno);
            dt.TableName = "SheetMaster";
            return dt;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return dt;
    }

    /// <summary>
    /// 验证计次计划次数是否可以正常消费
    /// </summary>
    /// <param name="sheetNo"></param>
    /// <param name="serverNo"></param>
    /// <param name="consumetimes"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public string ValidateJiCiConsumeLimitUseTimes(string sheetNo, string serverNo, int consumetimes)
    {
        return ExecuteMethod(bll =>
        {
            // The ExecuteResult from the business layer is serialized with Json.NET, so the client
            // receives its fields as a JSON string.
            ExecuteResult result = bll.ValidateJiCiConsumeLimitUseTimes(sheetNo, serverNo,  consumetimes);
            return JsonConvert.SerializeObject(result);
        });
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public string CheckJiciPlan(string cardId, string serverNo,string branchNo, int curCount, int spFlag, string sheetNo,int storeNum)
    {
        return ExecuteMethod(bll =>
        {
             
            // All seven arguments are forwarded in order, and the string result is returned
            // through ExecuteMethod.
            return bll.CheckJiciPlan(cardId, serverNo,branchNo, curCount,spFlag, sheetNo, storeNum);

        });
    }
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.Center)]
    public bool JiCiConsume(t_rm_vip_stored_saleflow sflow, string stockNo, t_rm_vip_stored stored, out string msg)
    {
        PosServiceBll bll = new PosServiceBll();
        // msg is assigned before the try because an out parameter must be set on every path; the
        // business call receives it by ref and may replace the empty string with its own message.
        msg = string.Empty;
        try
        {
            return bll.JiCiConsume(sflow, stockNo, stored,ref msg);
        }
        catch (Exception ex)
        {
            // The log entry holds the current time in "yyyy-MM-dd HH:mm:ss" form, ex.TargetSite
            // and ex.Message on separate lines; msg stays empty on this path, so the caller sees
            // only false.
            string msg2 = string.Format("时间：{0:yyyy-MM-dd HH:mm:ss}\r\n 目标函数：{1}\r\n 错误信息：{2}", DateTime.Now, ex.TargetSite, ex.Message);
            SaveErrorLog(msg2);
            return false;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP| TraceLevel.Center)]
    public bool JiCiRetOrder(t_rm_vip_stored_saleflow sflow, string flow_no, string operGuid, string stockNo,string pay_way="",DataTable dtPayFlow=null)
    {
        // pay_way and dtPayFlow default to "" and null and are forwarded as given; any exception
        // is logged and reported as false.
        PosServiceBll bll = new PosServiceBll();
        try
        {
            return bll.JiCiRetOrder(sflow, flow_no, operGuid, stockNo,pay_way,dtPayFlow);
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// 计次办卡单批量审核
    /// </summary>
    /// <param name="sheetNo"></param>
    /// <param name="validate"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public int UpJiCiApprovedSheet(string sheetNo, string validate,string custNo,string custTel,string serNo)
    {
        return ExecuteMethod(bll =>
        {
            // The sheet number, validate value, customer number, phone and serial number are
            // forwarded, and the int result comes back through ExecuteMethod.
            return bll.UpJiCiApprovedSheet(sheetNo, validate,custNo,custTel,serNo);
        });
    }

    /// <summary>
    /// 计次办卡项目批量修改
    /// </summary>
    /// <param name="items"></param>
    /// <returns></returns>
    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sheet)]
    public int SaveJiCiSheetItems(DataTable items)
    {
        PosServiceBll bll = new PosServiceBll();
        try
        {
            // Unwraps Data from the save result; 0 is returned after a logged failure.
            return bll.SaveJiCiSheetItems(items).Data;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
        return 0;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.VIP | TraceLevel.PAY | TraceLevel.Center)]
    public string GetVipBalanceByJCSheetNo(string sheetNo)
    {
        try
        {
            PosServiceBll posServiceBll = new PosServiceBll();

            List<EVMETOR.ISHOP4.WEBSERVICE.Model.Vip.VipAccount.VipBalance> refundInfomations = posServiceBll.GetVipBalanceByJCSheetNo(sheetNo);

            // The balances are serialized to a JSON array only when the list has at least one
            // entry; a null list, an empty list and any exception all give null, and these paths
            // write no log.
            if (refundInfomations != null && refundInfomations.Count > 0)
            {
                string refundInfomationsStr = JsonConvert.SerializeObject(refundInfomations);
                return refundInfomationsStr;
            }

            return null;
        }
        catch
        {

            return null;
        }
    }


    [WebMethod]
    [Trace(TraceLevel = TraceLevel.PAY)]
    public DataTable FindVipStoredConsumeRecordsBySheetNo(string sheetNo)
    {
        try
        {
            PosServiceBll posServiceBll = new PosServiceBll();

            // Any exception, including one from naming a null table, returns null without calling
            // SaveErrorLog.
            DataTable dt = posServiceBll.FindVipStoredConsumeRecordsBySheetNo(sheetNo);
            dt.TableName = "FindVipStoredConsumeRecordsBySheetNo";
            return dt;
        }
        catch
        {

            return null;
        }
    }

    #endregion
}
