/*
 * Receives uploads from point-of-sale clients (sales, operator logs, accounts, function
 * operations, CavDetail records and mail messages) and answers small queries for upload days,
 * versions, branch names and sub-shop ids. Most actions read the request body with GetPostData<T>
 * from the base class and pass it straight to uploadBll. The remaining ones create a new UploadBll
 * for each call. Results go back as bools, plain strings, or, for GetSubShopid, a DataTable
 * converted to a binary string. A small extension method serializes any object to JSON through a
 * serializer resolved from ObjectContainer.
 */
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Linq.Expressions;
using JalviNo.eShop.PosModel.common;
using JalviNo.eShop.FrameWorkLib.Pos;
using JalviNo.CalteNo.Infrastructure.WebServices;
using JalviNo.CalteNo.WebApi.Common;
using JalviNo.CalteNo.Application.Dtos.PosService;
using JalviNo.CalteNo.Application.Pos.ExceptionTrack;
using JalviNo.CalteNo.Common.Log;
using JalviNo.CalteNo.WebApi.Controllers.PosController;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.eShop.FrameWorkLib.Components;
using JalviNo.eShop.FrameWorkLib.Serializing;
using JalviNo.CalteNo.Application.Core;
using Evmetor.Payments;
using JalviNo.CalteNo.Application;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Common.Attritute;
using JalviNo.CalteNo.Domain;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    /// <summary>
    /// Uses GetPostData and uploadBll from POSControllerBase. Every action is POST-only, and most
    /// carry a Trace attribute at the Upload or Other level.
    /// </summary>
    public class UpLoadController : POSControllerBase
    {
        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Upload)]
        public bool UploadSaleData2()
        {
            // Only the first table of the posted DataSet is forwarded, so a DataSet without tables
            // fails at Tables[0].
            var dtPostData = GetPostData<DataSet>();
            return this.uploadBll.UploadSaleData2(dtPostData.Tables[0]);
        }

        [HttpPost]
        public string UploadMaxDays()
        {
            string _maxUploadDays = string.Empty;
            DataTable dtMaxDays = this.uploadBll.UploadMaxDays();
            // Returns an empty string when no table or no rows come back; otherwise it returns the
            // first cell of the first row as text, e.g. a cell holding 7 returns "7".
            if (dtMaxDays != null && dtMaxDays.Rows.Count > 0)
            {
                _maxUploadDays = dtMaxDays.Rows[0][0].ToString();
            }
            return _maxUploadDays;
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Upload)]
        public bool UploadSaleData()
        {
            var dswData = GetPostData<DataSet>();

            var vipAccount = (DataTable)null;
            var noAccount = (DataTable)null;
            var lotteryloss = (DataTable)null;

            // Named tables are looked up only when at least three tables were posted; with exactly
            // two, lotteryloss, vipAccount and noAccount all stay null.
            if (dswData != null && dswData.Tables.Count > 2)
            {
                if (dswData.Tables.Contains("LotteryLoss"))
                {
                    lotteryloss = dswData.Tables["LotteryLoss"];
                }

                if (dswData.Tables.Contains("VipAcc"))
                {
                    vipAccount = dswData.Tables["VipAcc"];
                }

                if (dswData.Tables.Contains("NoAcc"))
                {
                    noAccount = dswData.Tables["NoAcc"];
                }
            }
            // The first two tables are taken by position whatever their names, and each optional
            // table is passed as null when it is absent.
            return this.uploadBll.UploadSaleData(dswData.Tables[0], dswData.Tables[1], lotteryloss, vipAccount, noAccount);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Upload)]
        public bool UploadOperatorLog()
        {
            var dtPostData = GetPostData<DataSet>();
            return this.uploadBll.UploadOperatorLog(dtPostData.Tables[0]);
        }

        [Trace(TraceLevel = TraceLevel.Upload)]
        [HttpPost]
        public bool UploadPosAccount()
        {
            var dtPostData = GetPostData<DataSet>();
            return this.uploadBll.UploadPosAccount(dtPostData.Tables[0]);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Upload)]
        public bool UploadPosFuncOper()
        {
            try
            {
                // Unlike the other uploads, the body is read as a single DataTable rather than a
                // DataSet.
                var dtPostData = GetPostData<DataTable>();
                return this.uploadBll.UploadPosFuncOper(dtPostData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [Trace(TraceLevel = TraceLevel.Upload)]
        [HttpPost]
        public bool UpdateLotteryLoss()
        {
            var paraList= GetPostData<List<string>>();
            return this.uploadBll.UpdateLotteryLoss(paraList, true);
        }

        [HttpPost]
        [Trace(TraceLevel = TraceLevel.Upload)]
        public string GetSubShopid()
        {
            List<string> paraList = GetPostData<List<string>>();
            var dtTemp = this.uploadBll.GetSubShopid(paraList);
            // A null result is replaced by an empty table, so the converter always receives a
            // DataTable, and it is always named GetSubShopid before conversion.
            if (dtTemp == null)
            {
                dtTemp = new DataTable();
            }
            dtTemp.TableName = "GetSubShopid";
            return DataTableConvertor.ToBinaryString(dtTemp);
        }

        [Trace(TraceLevel = TraceLevel.Upload)]
        [HttpPost]
        public void InsertMailMsg(string toBranch)
        {
            List<string> paraList = GetPostData<List<string>>();
            // The posted list must hold at least two entries: the subject at index 0 and the
            // detail at index 1.
            string msg_subject = paraList[0];
            string msg_detail = paraList[1];
            SYSMailmsgInfoBll mailmsg = new SYSMailmsgInfoBll();
            try
            {
                DateTime nowDatetime = DateTime.Now;
                // oper_id and msg_from are fixed values, and oper_date uses the server's local
                // clock.
                t_sys_mailmsg_info model = new t_sys_mailmsg_info
                {
                    oper_id = "1001",
                    msg_from = "0000",
                    msg_subject = msg_subject,
                    oper_date = nowDatetime,
                    msg_detail = msg_detail,
                    toBranch = toBranch
                };
                // The branch is passed again with a trailing comma, e.g. "0101" becomes "0101,".
                mailmsg.InsertMailMsg(model, toBranch + ",");
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                mailmsg = null;
            }
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public bool UpgradeHistoryUploadSuccess()
        {
            // The posted ids are copied into an array for a newly created UploadBll; a null body
            // makes ToArray throw.
            List<decimal> seccessHistoryIds = GetPostData<List<decimal>>();
            UploadBll uploadbll = new UploadBll();
            return uploadbll.UpgradeHistoryUploadSuccess(seccessHistoryIds.ToArray());
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetSqlVersion()
        {
            UploadBll uploadbll = new UploadBll();
            return uploadbll.GetSqlVersion();
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public int GetUpdateVersionNum()
        {
            UploadBll uploadbll = new UploadBll();
            return uploadbll.GetUpdateVersionNum();
        }

        [Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public string GetBranchName(string branchNo)
        {
            UploadBll uploadbll = new UploadBll();
            // branchNo is a simple parameter, so by Web API's default binding it comes from the
            // request URI, not from the body.
            return uploadbll.GetBranchName(branchNo);
        }

        [Trace(TraceLevel = TraceLevel.Upload)]
        [HttpPost]
        public void UploadCavResolve(string branchNo, string posId)
        {
            // branchNo and posId come from the URI by default binding, and the void result sends
            // the client no success flag.
            UploadBll uploadbll = new UploadBll();
            uploadbll.UploadCavResolve(branchNo, posId);
        }

        [Trace(TraceLevel = TraceLevel.Upload)]
        [HttpPost]
        public void UploadCavData()
        {
            // The body is deserialized into a list of CavDetail and handed on whole, without
            // checks here.
            List<CavDetail> cavInfo = GetPostData<List<CavDetail>>();
            UploadBll uploadbll = new UploadBll();
            uploadbll.UploadCavData(cavInfo);
        }
    }

    internal static class ObjExtention
    {
        public static string ToJsonString(this object obj)
        {
            // A null object yields an empty string rather than the JSON literal null; otherwise
            // the serializer is resolved from ObjectContainer on every call.
            if (obj == null)
            {
                return "";
            }
            return ObjectContainer.Resolve<IJsonSerializer>().Serialize(obj);
        }
    }
}
