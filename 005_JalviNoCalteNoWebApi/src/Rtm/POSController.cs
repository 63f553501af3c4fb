/*
 * Serves the POS terminals' server-side calls: connectivity and gray-release checks, server time,
 * flow numbers, update-package versions, and upload and download of settings and key layouts. Most
 * actions pass query arguments, or a body read through GetPostData, to the base controller's bll
 * and service members, then wrap the outcome in ResponseDto or Result. Key uploads snapshot the
 * current rows, delete them and insert the new ones; if a step throws, a Restore helper writes the
 * snapshot back. Failures are mostly logged and reported in the response instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Http;
using JalviNo.CalteNo.Host.Api.Controllers;
using JalviNo.CalteNo.WebApi.Models.Services.Rtm.Pos;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.payment;
using JalviNo.eShop.PosModel.PosInit;
using JalviNo.eShop.PosModel.vip;
using EVMETOR.ISHOP4.WEBSERVICE;
using System.Configuration;
using JalviNo.CalteNo.WebApi.Common.Filters.Pos;
using System.IO;
using EVMETOR.Common;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Common;
using JalviNo.eShop.PosModel.WvVipCard;
using JalviNo.CalteNo.PublicComponent.Http;

namespace JalviNo.CalteNo.WebApi.Rtm
{
    /// <summary>
    /// POSController
    /// </summary>
    public partial class POSController : POSControllerBase
    {
        /// <summary>
        /// Reports whether terminals may treat the server as reachable. It answers false only when
        /// the IsDevTest app setting exists and equals "true" in any letter case; a missing key or
        /// any other value gives true.
        /// </summary>
        [HttpPost]
        [HttpGet]
        public bool TestConnection()
        {
            if (ConfigurationManager.AppSettings.AllKeys.Contains("IsDevTest") &&
                SIString.TryStr(ConfigurationManager.AppSettings["IsDevTest"]).ToUpper().Equals("TRUE"))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the raw issESHOP5 connection string from the web config; a missing entry makes
        /// the indexer return null, and reading ConnectionString on it throws.
        /// </summary>
        [HttpPost]
        public string GetConnection()
        {
            return ConfigurationManager.ConnectionStrings["issESHOP5"].ConnectionString;
        }

        /// <summary>
        /// Startup handshake for a terminal. The call has already reached the server, so success
        /// starts as true and Result as "0". The IsDevTest switch, checked the same way as in
        /// TestConnection, overrides this with a failure and a notice for the store. Otherwise
        /// Result is replaced only when gray-release management is on.
        /// </summary>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        [HttpGet]
        public ResponseDto<string> TestStartupConnection(string branchNo, string posId)
        {
            //接口调用成功，测试连通性
            var result = new ResponseDto<string>();
            result.success = true;
            result.Result = "0";
            // This returns before any database access, so while the switch is on no terminal gets
            // a gray-release status.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("IsDevTest") &&
                SIString.TryStr(ConfigurationManager.AppSettings["IsDevTest"]).ToUpper().Equals("TRUE"))
            {
                result.success = false;
                result.message = "系统管理员已强制各门店POS与服务器断开连接，稍后将会恢复正常，请耐心等候！";
                return result;
            }
            try
            {
                // Reads the management flag, with "0|0" as the default. The feature counts as on
                // when the value is exactly "1", or when it contains "|" and starts with "1". For
                // example, "1|0" is on, "0|0" is off, and "10" is off because it is not "1" and
                // has no "|".
                var upgradeManageFuncValue = _sysSetSrv.GetSystemValByVarId("pos_upgrade_manage_func", "0|0", false);
                if (!string.IsNullOrEmpty(upgradeManageFuncValue))
                {
                    //判断灰度发布管理功能是否开启
                    if (upgradeManageFuncValue.Equals("1") || (upgradeManageFuncValue.IndexOf("|") > -1 && upgradeManageFuncValue.StartsWith("1")))
                    {
                        //获取pos机是否是灰度发布模式（1代表正式版本，2代表灰度发布）
                        ////1正常，2要升级灰度，9维护模式（downing:code=9仅仅自己门店的POS能登录上）
                        string retSatus = service.GetPosGray(branchNo, posId);
                        // Whatever GetPosGray returns is passed through unchanged; the inline
                        // notes list 1, 2 and 9 as the codes terminals act on.
                        result.Result = retSatus;
                    }
                }
            }
            catch (Exception e)
            {
                // A failed lookup still leaves success true. Result is reset to "0" and the
                // exception text goes in message, so the terminal carries on in the default mode.
                result.message = e.Message;
                result.Result = "0";
            }
            return result;
        }
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public Result<DateTime> GetServerTime()
        {
            // Uses the server's local clock, not UTC, so terminals line up with the server's time
            // zone.
            return new Result<DateTime>() { Data = DateTime.Now };
        }

        [HttpPost]
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
        public ServerTimeDto GetDicSerTime()
        {
            // The bill time comes from the service and may be null. In that case BillTime falls
            // back to the current server time, so both fields are always filled.
            DateTime? sBillTime = service.GetDicSerTime();
            ServerTimeDto result = new ServerTimeDto()
            {
                BillTime = sBillTime == null ? DateTime.Now : sBillTime,
                SysTime = DateTime.Now
            };
            return result;
        }

        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.PX)]
        [HttpPost]
        public void UpdateBranchPrice()
        {
            //校验分店价格
            bll.UpdateBranchPrice();
        }

        /// <summary>
        /// Returns the bll result as it stands, including any error state it carries;
        /// GetInitSettingInfo uses the private overload below, which keeps only Data.
        /// </summary>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Other)]
        [HttpPost]
        public Result<int> GetFlowNoByMax(string branch_no, string pos_id)
        {
            return bll.GetFlowNoByMax(branch_no, pos_id);
        }
        /// <summary>
        /// 检查pos机安装信息
        /// </summary>
        /// <param name="branchNo"></param>
        /// <param name="posId"></param>
        /// <param name="posMac"></param>
        /// <param name="hddSn"></param>
        /// <returns></returns>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpGet]
        [HttpPost]
        public Result<long> CheckPosInfo(string branchNo, string posId, string posMac, string hddSn)
        {
            // passCode receives the bll's out value only because the call signature needs it; the
            // response does not include it.
            Result<long> result = new Result<long>();
            string passCode = "";
            // The MAC argument must be at least 44 characters. Shorter input returns Data = -1
            // with an error naming the POS id, and the bll is never called.
            if (posMac.Length < 44)
            {
                result.Data = -1;
                return result.SetError("POS机[" + posId + "]，MAC地址有误，请检查！");
            }
            // Only the characters from index 32 onward are compared. A 44-character value leaves a
            // 12-character suffix; longer values leave proportionally more.
            string ommitMacStart = posMac.Substring(32);
            return bll.CheckPosInfo(branchNo, posId, ommitMacStart, hddSn, out passCode);
        }

        /// <summary>
        /// 检查Pos程序 本地下载是否需要检查更新
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public string GetPosVersion(string fileName)
        {
            // Plain lookup in the POSUpdate directory, without the 4.0 suffix.
            return GetPosVersionByFramework(fileName, false);
        }
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public string GetDBSystemValue(string systemId, string strSystemValue)
        {
            //System_ID %, VariableID t_sys_set.sys_var_id%, strReadOrSend = 0
            return bll.GetSystemValue(systemId, strSystemValue);
        }

        /// <summary>
        /// Gathers everything a terminal needs at start-up in one call, so the terminal does not
        /// make the separate calls. The request body names the program and update files and the
        /// branch and POS for the flow number. The system-variable list is loaded once and searched
        /// in memory for each setting.
        /// </summary>
        [HttpPost]
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        public ResponseDto<InitSettingInfo> GetInitSettingInfo()
        {
            // The body must contain PoseVerson, UpdateVersion and MaxFlowNo. Nothing here checks
            // them for null before they are read.
            InitSettingInfoRequest request = base.GetPostData<InitSettingInfoRequest>();

            List<SysValueDO> lstSysSet = service.GetInitSysService();

            InitSettingInfo result = new InitSettingInfo();
            //V008 数据库中配置的连接字符串
            result.ConnectionString = ConfigurationManager.ConnectionStrings["issESHOP5"].ConnectionString;

            //V008 服务器版本信息----在服务器目录《POSUpdate目录》下配置版本号
            result.ServerPosVersion = GetPosVersionByFramework(request.PoseVerson.FileName, request.PoseVerson.IsSupportedFramework4);

            //V008 服务器升级包信息----在服务器目录《POSUpdate目录》下配置版本号
            result.ServerUpdateVersion = GetPosVersionByFramework(request.UpdateVersion.FileName, request.UpdateVersion.IsSupportedFramework4);

            //V008 POS本地最大FlowNo
            result.MaxFlowId = GetFlowNoByMax(request).ToString();

            //V008 pos机获取时间方式 (sys_var_id ='item_prc_gettime' 系统变量表中，0/1表示：0为分店，1为POS机，2应该为购物清单)
            SysValueDO itemPrcGetTime = lstSysSet.Where(x => x.sys_var_id == "item_prc_gettime").FirstOrDefault();
            // An absent item_prc_gettime or BigDataTrans variable becomes an empty string, while
            // the two stock-adjustment tolerances below default to "0". Terminals therefore
            // receive a number for those even when the variable is not set.
            result.item_prc_gettime = itemPrcGetTime == null ? "" : itemPrcGetTime.sys_var_value;
            //V008 取商品来源 （sys_var_id ='BigDataTrans' 系统变量表中，0/1/2表示：0=pos机；1=后台服务器，强制POS机不再读取商品表;2为购物清单,恢复商品取价来源逻辑（4.5.9.1之前版本））
            SysValueDO bigDataTrans = lstSysSet.Where(x => x.sys_var_id == "BigDataTrans").FirstOrDefault();
            result.BigDataTrans = bigDataTrans == null ? "" : bigDataTrans.sys_var_value;
            //V008 微盘点商品误差金额
            SysValueDO hsadjustdiff = lstSysSet.Where(x => x.sys_var_id == "hs_adjust_diff").FirstOrDefault();
            result.hs_adjust_diff = hsadjustdiff == null ? "0" : hsadjustdiff.sys_var_value;
            //V008 微盘点商品误差数量
            SysValueDO hsadjustdiffqty = lstSysSet.Where(x => x.sys_var_id == "hs_adjust_diff_qty").FirstOrDefault();
            result.hs_adjust_diff_qty = hsadjustdiffqty == null ? "0" : hsadjustdiffqty.sys_var_value;

            // success is not set here; the response carries whatever default ResponseDto gives it.
            var resultDto = new ResponseDto<InitSettingInfo>
            {
                Result = result
            };
            return resultDto;
        }
        /// <summary>
        /// Returns the Comments field of the file-version resource of a file under POSUpdate, or
        /// under POSUpdate4.0 when isFramework4 is true. If the file is not found, lies outside
        /// that directory, has no comment or cannot be read, the fixed fallback "19000101" is
        /// returned instead.
        /// </summary>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public string GetPosVersionByFramework(string fileName, bool isFramework4)
        {
            string strVersion = "";
            string logText = CommonBLL.Begin(" GetPosVersionByFramework 开始 ");
            WatchHelper watch = new WatchHelper();
            watch.Start();
            try
            {
                // The suffix is appended to the mapped path itself. With isFramework4 true and
                // fileName "pos.exe", the path becomes …\POS\POSUpdate4.0\pos.exe.
                string strDirName = MapPath("~/POS/POSUpdate") + (isFramework4 ? "4.0" : "");
                string strFileName = strDirName + @"\" + fileName;
                // The base directory is normalized to end in exactly one separator before the
                // prefix test. Without that separator, a name such as "..\POSUpdate4.0\x" would
                // resolve to a path that still starts with the text of …\POSUpdate and would pass
                // the test.
                string strBaseDir = Path.GetFullPath(strDirName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string strFullName = Path.GetFullPath(strFileName);
                // GetFullPath collapses any ".." segments in fileName. A resolved path that leaves
                // the base directory is treated like a missing file and falls through to the
                // fallback version.
                if (strFullName.StartsWith(strBaseDir, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(strFullName))
                {
                    System.Diagnostics.FileVersionInfo fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(strFullName);
                    strVersion = fileVersion.Comments;
                }
                if (string.IsNullOrEmpty(strVersion))
                {
                    strVersion = "19000101";
                }
            }
            catch (System.Exception tempException)
            {
                strVersion = "19000101";
                Logger.Error(tempException);
            }
            finally
            {
                // Runs on success and on failure, so every call logs its elapsed milliseconds
                // against the start entry returned by CommonBLL.Begin.
                CommonBLL.Log(logText, $" GetPosVersionByFramework 耗时 {watch.ElapsedMilliseconds} ");
            }
            return strVersion;
        }

        /// <summary>
        /// Keeps only Data from the bll result, so an error reported by the bll comes back as that
        /// Result's Data value, typically 0, rather than as an error.
        /// </summary>
        private int GetFlowNoByMax(InitSettingInfoRequest request)
        {
            int iFlowNo = 0;

            iFlowNo = bll.GetFlowNoByMax(request.MaxFlowNo.branch_no, request.MaxFlowNo.pos_id).Data;
            return iFlowNo;
        }
        /// <summary>
        /// Overwrites a settings file in the site root with the raw request body. setType picks
        /// eShop4POS.ini or eShop4Balance.ini. branchNo and posId are accepted but not used.
        /// </summary>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public ResponseDto<bool> UploadPosSetting(string branchNo, string posId, int setType)
        {
            ResponseDto<bool> result = new ResponseDto<bool>();
            try
            {
                result.success = true;
                // The raw request body is read synchronously with .Result, bypassing GetPostData,
                // so the file gets exactly the bytes that were sent.
                byte[] hexbyt = Request.Content.ReadAsByteArrayAsync().Result;
                string strLocalConfigFile = string.Empty;
                // If setType matches neither enum value, the path stays empty and the FileStream
                // constructor throws. The catch then turns that into success = false with the
                // exception text.
                if (setType == Convert.ToInt32(PosSetType.POS))
                {
                    strLocalConfigFile = MapPath("~/" + "eShop4POS.ini");
                }
                else if (setType == Convert.ToInt32(PosSetType.Balance))
                {
                    strLocalConfigFile = MapPath("~/" + "eShop4Balance.ini");
                }
                // FileMode.Create truncates an existing file, so a shorter upload leaves none of
                // the old content behind.
                using (FileStream configFile = new FileStream(strLocalConfigFile, FileMode.Create, FileAccess.Write))
                {
                    configFile.Write(hexbyt, 0, hexbyt.Length);
                    configFile.Flush();
                }
            }
            catch (Exception tempException)
            {
                Logger.Error(tempException);
                result.success = false;
                result.message = tempException.ToString();
            }
            return result;
        }
        /// <summary>
        /// Unlike UploadPosSetting, this stores the settings through the bll under the branch and
        /// POS instead of in a shared file. The body is deserialized by GetPostData as a byte
        /// array, and setType is not used.
        /// </summary>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public ResponseDto<bool> UploadPosSettings(string branchNo, string posId, int setType)
        {
            ResponseDto<bool> result = new ResponseDto<bool>();
            try
            {
                result.success = true;
                byte[] settings = GetPostData<byte[]>();
                bll.UploadPosSettings(branchNo, posId, settings);
            }
            catch (Exception tempException)
            {
                Logger.Error(tempException);
                result.success = false;
                result.message = tempException.ToString();
            }
            return result;
        }
        /// <summary>
        /// Replaces the branch's function-key table with the rows in the body. Each row must have
        /// every column read below, or the indexer throws before anything is deleted.
        /// </summary>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public ResponseDto<bool> UploadPosFuncKeys(string branchNo)
        {
            ResponseDto<bool> result = new ResponseDto<bool>();
            DataTable oldKeys = null;
            try
            {
                result.success = true;
                DataTable dt = GetPostData<DataTable>();
                if (dt == null)
                {
                    result.success = false;
                    result.message = "传入的DataTable为空";
                    return result;
                }
                List<t_rm_function> keys = new List<t_rm_function>();
                t_rm_function sx;
                foreach (DataRow var in dt.Rows)
                {
                    sx = new t_rm_function();
                    sx.func_id = SIString.TryStr(var["func_id"]);
                    sx.func_name = SIString.TryStr(var["func_name"]);
                    sx.func_udname = SIString.TryStr(var["func_udname"]);
                    sx.pos_key = SIString.TryStr(var["pos_key"]);
                    sx.flag = SIString.TryStr(var["flag"]);
                    sx.type = SIString.TryStr(var["type"]);
                    sx.memo = SIString.TryStr(var["memo"]);
                    sx.branch_no = branchNo;
                    keys.Add(sx);
                }
                // The snapshot must be taken before the delete. oldKeys stays null if the failure
                // happens earlier, so a failure while building the list rolls nothing back because
                // nothing has changed yet.
                oldKeys = bll.GetFuncKeys(branchNo);
                bll.DelFuncKeys(branchNo);
                // Each insert is a separate bll call. A failure partway leaves some new rows in
                // the table, and RestoreFuncKeys deletes them again before reinserting the
                // snapshot.
                keys.ForEach(bll.IntoFuncKeys);
            }
            catch (Exception tempException)
            {
                Logger.Error(tempException);
                if (oldKeys != null)
                {
                    RestoreFuncKeys(oldKeys, branchNo);
                }
                result.success = false;
                result.message = tempException.ToString();
            }
            return result;
        }

        /// <summary>
        /// POS机下载配置信息
        /// </summary>
        /// <param name="branchNo"></param>
        /// <param name="posId"></param>
        /// <returns></returns>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public Result<string> GetPosSettings(string branchNo, string posId)
        {
            // Sends the settings blob stored for the branch and POS as Base64 text. With no stored
            // row, the empty array encodes to an empty string rather than an error.
            Result<string> result = new Result<string>();
            try
            {
                byte[] retbyte = new byte[] { };
                DataTable dt = bll.GetPosSettings(branchNo, posId);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The blob is taken from the third column of the first row by position, so the
                    // bll's query must keep that column order; a non-binary value there fails the
                    // cast and is reported as a generic failure.
                    retbyte = (byte[])dt.Rows[0][2];
                }
                string retStr = Convert.ToBase64String(retbyte);
                result.Data = retStr;
            }
            catch (Exception tempException)
            {
                Logger.Error(tempException);
                result.SetSysError("操作失败，请稍后再尝试！");
            }
            return result;
        }

        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public string GetPosInfoList(string posId)
        {
            // Here posId comes from the query string but the branch number comes from the request
            // body.
            var branchNo = GetPostData<string>();
            DataTable dt = bll.GetPosInfoList(posId, branchNo);
            if (dt == null)
            {
                return null;
            }
            // The table is renamed before conversion, presumably so the terminal can match it to
            // its local table by that name when it rebuilds the DataTable.
            dt.TableName = "t_sys_pos_status";

            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dt);
        }

        /// <summary>
        /// Counterpart of UploadPosSetting that returns the stored ini file's bytes. An unknown
        /// setType or a missing or unreadable file is logged and yields an empty array, not an
        /// error.
        /// </summary>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public byte[] GetPosSetting(int setType)
        {
            byte[] retbyte = new byte[] { };
            try
            {
                string strLocalConfigFile = string.Empty;
                if (setType == Convert.ToInt32(PosSetType.POS))
                {
                    strLocalConfigFile = MapPath("~/" + "eShop4POS.ini");
                }
                else if (setType == Convert.ToInt32(PosSetType.Balance))
                {
                    strLocalConfigFile = MapPath("~/" + "eShop4Balance.ini");
                }
                using (FileStream configFile = new FileStream(strLocalConfigFile, FileMode.Open, FileAccess.Read))
                {
                    retbyte = new byte[configFile.Length];
                    // A single Read call fills the buffer sized from the file length.
                    configFile.Read(retbyte, 0, retbyte.Length);
                }
            }
            catch (Exception tempException)
            {
                Logger.Error(tempException);
            }
            return retbyte;
        }
        /// <summary>
        /// Same replace-with-rollback flow as UploadPosFuncKeys, but through the bll overloads
        /// without a branch, and the new rows carry no branch_no.
        /// </summary>
        [HttpPost]
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        public ResponseDto<bool> UploadPosFuncKey()
        {
            ResponseDto<bool> result = new ResponseDto<bool>();
            DataTable oldKeys = null;
            try
            {
                result.success = true;
                var dt = GetPostData<DataTable>();
                if (dt == null)
                {
                    result.success = false;
                    result.message = "传入的DataTable为空";
                    return result;
                }
                List<t_rm_function> keys = new List<t_rm_function>();
                t_rm_function s;
                foreach (DataRow dr in dt.Rows)
                {
                    s = new t_rm_function
                    {
                        func_id = SIString.TryStr(dr["func_id"]),
                        func_name = SIString.TryStr(dr["func_name"]),
                        func_udname = SIString.TryStr(dr["func_udname"]),
                        pos_key = SIString.TryStr(dr["pos_key"]),
                        flag = SIString.TryStr(dr["flag"]),
                        type = SIString.TryStr(dr["type"]),
                        memo = SIString.TryStr(dr["memo"])
                    };
                    keys.Add(s);
                }
                oldKeys = bll.GetFuncKeys();
                bll.DelFuncKeys();
                keys.ForEach(bll.InFuncKeys);
            }
            catch (Exception tempException)
            {
                Logger.Error(tempException);
                if (oldKeys != null)
                {
                    // Rollback goes through the branch overloads with an empty branch number,
                    // because the Restore helpers only take that form.
                    RestoreFuncKeys(oldKeys, string.Empty);
                }
                result.success = false;
                result.message = tempException.ToString();
            }
            return result;
        }
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public string GetPosFuncKey()
        {
            // Unlike GetPosInfoList, there is no null check here; the bll must return a table, or
            // setting TableName throws.
            DataTable dtFuncKeys = bll.GetFuncKeys();
            dtFuncKeys.TableName = "t_rm_function";

            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dtFuncKeys);
        }
        [HttpPost]
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        public string GetPosFuncKeys(string branchNo)
        {
            DataTable dtFuncKeys = bll.GetFuncKeys(branchNo);
            dtFuncKeys.TableName = "t_rm_function";

            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dtFuncKeys);
        }
        /// <summary>
        /// Replaces the branch's PLU key table using the snapshot, delete, insert and restore
        /// sequence described for function keys.
        /// </summary>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public ResponseDto<bool> UploadPosPluKeys(string branchNo)
        {
            ResponseDto<bool> result = new ResponseDto<bool>();
            DataTable oldKeys = null;
            try
            {
                result.success = true;
                DataTable dt = GetPostData<DataTable>();
                if (dt == null)
                {
                    result.success = false;
                    result.message = "传入的DataTable为空";
                    return result;
                }
                List<t_sys_plukey> keys = new List<t_sys_plukey>();
                t_sys_plukey sx;
                foreach (DataRow var in dt.Rows)
                {
                    sx = new t_sys_plukey();
                    sx.item_no = SIString.TryStr(var["item_no"]);
                    sx.item_name = SIString.TryStr(var["item_name"]);
                    sx.plu_key = SIString.TryStr(var["plu_key"]);
                    sx.memo = SIString.TryStr(var["memo"]);
                    sx.branch_no = branchNo;
                    keys.Add(sx);
                }
                oldKeys = bll.GetPluKey(branchNo);
                bll.DelPluKey(branchNo);
                keys.ForEach(bll.IntoPluKey);
            }
            catch (Exception tempException)
            {
                Logger.Error(tempException);
                if (oldKeys != null)
                {
                    RestorePluKeys(oldKeys, branchNo);
                }
                result.success = false;
                result.message = tempException.ToString();
            }
            return result;
        }
        /// <summary>
        /// Replaces the branch's custom key table in the same way. flow_id is copied from the
        /// uploaded row rather than generated here.
        /// </summary>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public ResponseDto<bool> UploadDiyKeys(string branchNo)
        {
            ResponseDto<bool> result = new ResponseDto<bool>();
            DataTable oldKeys = null;
            try
            {
                result.success = true;
                DataTable dt = GetPostData<DataTable>();
                if (dt == null)
                {
                    result.success = false;
                    result.message = "传入的DataTable为空";
                    return result;
                }
                List<t_rm_function_diy> keys = new List<t_rm_function_diy>();
                t_rm_function_diy sx;
                foreach (DataRow var in dt.Rows)
                {
                    sx = new t_rm_function_diy();
                    sx.flow_id = SIString.TryStr(var["flow_id"]);
                    sx.func_id = SIString.TryStr(var["func_id"]);
                    sx.func_name = SIString.TryStr(var["func_name"]);
                    sx.pos_key = SIString.TryStr(var["pos_key"]);
                    sx.flag = SIString.TryStr(var["flag"]);
                    sx.memo = SIString.TryStr(var["memo"]);
                    sx.type = SIString.TryStr(var["type"]);
                    sx.branch_no = branchNo;
                    keys.Add(sx);
                }
                oldKeys = bll.GetDiyKey(branchNo);
                bll.DelDiyKey(branchNo);
                keys.ForEach(k => bll.IntoDiyKey(k));
            }
            catch (Exception tempException)
            {
                Logger.Error(tempException);
                if (oldKeys != null)
                {
                    RestoreDiyKeys(oldKeys, branchNo);
                }
                result.success = false;
                result.message = tempException.ToString();
            }
            return result;
        }
        /// <summary>
        /// Branchless variant of UploadPosPluKeys. Its rollback, like UploadPosFuncKey's, uses the
        /// branch helpers with an empty branch number.
        /// </summary>
        [HttpPost]
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        public ResponseDto<bool> UploadPosPluKey()
        {
            ResponseDto<bool> result = new ResponseDto<bool>();
            DataTable oldKeys = null;
            try
            {
                result.success = true;
                DataTable dt = GetPostData<DataTable>();
                if (dt == null)
                {
                    result.success = false;
                    result.message = "传入的DataTable为空";
                    return result;
                }
                List<t_sys_plukey> keys = new List<t_sys_plukey>();
                t_sys_plukey sx;
                foreach (DataRow dr in dt.Rows)
                {
                    sx = new t_sys_plukey
                    {
                        item_no = SIString.TryStr(dr["item_no"]),
                        item_name = SIString.TryStr(dr["item_name"]),
                        plu_key = SIString.TryStr(dr["plu_key"]),
                        memo = SIString.TryStr(dr["memo"])
                    };
                    keys.Add(sx);
                }
                oldKeys = bll.GetPluKey();
                bll.DelPluKey();
                keys.ForEach(bll.InPluKey);
            }
            catch (Exception tempException)
            {
                Logger.Error(tempException);
                if (oldKeys != null)
                {
                    RestorePluKeys(oldKeys, string.Empty);
                }
                result.success = false;
                result.message = tempException.ToString();
            }
            return result;
        }

        /// <summary>
        /// Best-effort rollback: clears the branch's function keys and reinserts each snapshot row
        /// with the given branch number. Its own failures are only logged, so the caller still
        /// reports the original exception, and the table may be left partly restored.
        /// </summary>
        private void RestoreFuncKeys(DataTable oldKeys, string branchNo)
        {
            try
            {
                bll.DelFuncKeys(branchNo);
                foreach (DataRow row in oldKeys.Rows)
                {
                    // is_show is copied back from the snapshot, although the upload path never
                    // sets it, so a restore can bring back a value an upload would not write.
                    bll.IntoFuncKeys(new t_rm_function
                    {
                        func_id = SIString.TryStr(row["func_id"]),
                        func_name = SIString.TryStr(row["func_name"]),
                        func_udname = SIString.TryStr(row["func_udname"]),
                        pos_key = SIString.TryStr(row["pos_key"]),
                        flag = SIString.TryStr(row["flag"]),
                        type = SIString.TryStr(row["type"]),
                        memo = SIString.TryStr(row["memo"]),
                        is_show = SIString.TryStr(row["is_show"]),
                        branch_no = branchNo
                    });
                }
            }
            catch (Exception tempException)
            {
                Logger.Error(tempException);
            }
        }

        /// <summary>
        /// Same best-effort rollback for PLU keys. Each restored row gets branch_no from the
        /// argument, not from the snapshot.
        /// </summary>
        private void RestorePluKeys(DataTable oldKeys, string branchNo)
        {
            try
            {
                bll.DelPluKey(branchNo);
                foreach (DataRow row in oldKeys.Rows)
                {
                    bll.IntoPluKey(new t_sys_plukey
                    {
                        item_no = SIString.TryStr(row["item_no"]),
                        item_name = SIString.TryStr(row["item_name"]),
                        plu_key = SIString.TryStr(row["plu_key"]),
                        memo = SIString.TryStr(row["memo"]),
                        branch_no = branchNo
                    });
                }
            }
            catch (Exception tempException)
            {
                Logger.Error(tempException);
            }
        }

        /// <summary>
        /// Same best-effort rollback for custom keys, preserving each row's flow_id from the
        /// snapshot.
        /// </summary>
        private void RestoreDiyKeys(DataTable oldKeys, string branchNo)
        {
            try
            {
                bll.DelDiyKey(branchNo);
                foreach (DataRow row in oldKeys.Rows)
                {
                    bll.IntoDiyKey(new t_rm_function_diy
                    {
                        flow_id = SIString.TryStr(row["flow_id"]),
                        func_id = SIString.TryStr(row["func_id"]),
                        func_name = SIString.TryStr(row["func_name"]),
                        pos_key = SIString.TryStr(row["pos_key"]),
                        flag = SIString.TryStr(row["flag"]),
                        memo = SIString.TryStr(row["memo"]),
                        type = SIString.TryStr(row["type"]),
                        branch_no = branchNo
                    });
                }
            }
            catch (Exception tempException)
            {
                Logger.Error(tempException);
            }
        }
        /// <summary>
        /// Returns the branch's PLU keys as a binary string under the t_sys_plukey table name
        /// expected by the terminals.
        /// </summary>
        [HttpPost]
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        public string GetPosPluKeys(string branchNo)
        {
            DataTable dtPlyKeys = bll.GetPluKey(branchNo);
            dtPlyKeys.TableName = "t_sys_plukey";

            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dtPlyKeys);
        }
        /// <summary>
        /// Custom keys are returned under the t_rm_function_diy name so the terminal can map them
        /// to that table.
        /// </summary>
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        [HttpPost]
        public string GetDiyKeys(string branchNo)
        {
            DataTable dtPlyKeys = bll.GetDiyKey(branchNo);
            dtPlyKeys.TableName = "t_rm_function_diy";

            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dtPlyKeys);
        }
        [HttpPost]
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        public string GetPosPluKey()
        {
            DataTable dtPlyKeys = bll.GetPluKey();
            dtPlyKeys.TableName = "t_sys_plukey";

            return JalviNo.eShop.PosModel.common.DataTableConvertor.ToBinaryString(dtPlyKeys);
        }

        #region 以下为代替旧版web接口页面的接口 目的是将web访问转移至api


        /// <summary>
        /// 取门店指定Pos机的最大销售id
        /// </summary>
        /// <param name="branchNO"></param>
        /// <param name="PosID"></param>
        /// <returns></returns>
        [HttpPost]
        [Common.Filters.Pos.Trace(TraceLevel = TraceLevel.Sys)]
        public Result<string> GetMaxSaleflow(string branchNO, string PosID)
        {
            // Passes the arguments straight through; the bll result, including any error it
            // carries, is returned unchanged.
            return bll.GetMaxSaleflow(branchNO, PosID);
        }
        #endregion
    }
}
