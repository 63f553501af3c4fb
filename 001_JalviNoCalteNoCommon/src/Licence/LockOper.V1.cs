/*
 * Implements the V1 license calls used for POS registration: login, online refresh, logout and the
 * online-user list. Each public method builds a request with NewRequest and sends it through
 * RequestV1, which decrypts the reply with the message AES key without checking any signature.
 * Login and refresh then pass the tab-separated Data through SplitChecked before reading fields.
 * Each public method catches exceptions and reports them through msg or errMsg rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 许可在线刷新结果（V1）
    /// </summary>
    public class LockRefreshResultData
    {
        public bool IsOnline { get; set; }
    }

    /// <summary>
    /// 许可客户端：POS的V1登记调用（LicenseService.LockRegister1）与在线列表。
    /// V1的应答不验签，Data.Content按报文AES密钥解密后为Response&lt;string&gt;。
    /// </summary>
    public static partial class LockOper
    {
        /// <summary>V1登录请求号</summary>
        private const int iRequestLoginV1 = 1;
        /// <summary>V1在线刷新请求号</summary>
        private const int iRequestOnLineV1 = 2;

        /// <summary>
        /// V1登录：成功时Data为“0时间 1分店 2操作员 3产品 4状态 5类型 6锁号 7序列号 8控制标识 9注册数”（Tab分隔）
        /// </summary>
        public static int RegisterLoginSoft(string sysGuid, string operId, string branchNo, int flag, ref LockOperResult<LockLoginResultData> result, ref string msg)
        {
            try
            {
                // The result is created inside try, and it starts with the Exception code before
                // any service call.
                result = new LockOperResult<LockLoginResultData> { Code = LockOperResultCode.Exception, Message = string.Empty, Data = new LockLoginResultData() };
                Response<string> resp = RequestV1(NewRequest(iRequestLoginV1, sysGuid, operId, branchNo, flag));
                // The service code is copied before the data check. A later SplitChecked failure
                // returns -1, while result keeps that code.
                result.Code = (LockOperResultCode)resp.Code;
                result.Message = resp.Message ?? string.Empty;
                result.Version = resp.Version;
                if (resp.Code == 0)
                {
                    // A second request with the same fields is built here only as the reference
                    // for the branch, operator and product comparison.
                    string[] rd = SplitChecked(resp.Data, NewRequest(iRequestLoginV1, sysGuid, operId, branchNo, flag), "服务返回的登录数据超时无效", "服务返回的登录数据异常");
                    // Reading indexes up to 9 means a reply with fewer than 10 fields throws, and
                    // the method returns -1. IntParse turns non-numeric state text into 0 before
                    // the cast.
                    result.Data.State = (LockState)IntParse(rd[4]);
                    result.Data.Type = (LockType)IntParse(rd[5]);
                    result.Data.LockNo = rd[6];
                    result.Data.SerialNo = rd[7];
                    result.Data.ControlIdentification = rd[8];
                    result.Data.RegNum = rd[9];
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// V1在线刷新：成功时Data为“0时间 1分店 2操作员 3产品 4是否在线(Y)”
        /// </summary>
        public static int RegisterOnLineSoft(string sysGuid, string operId, string branchNo, int flag, ref LockOperResult<LockRefreshResultData> result, ref string msg)
        {
            try
            {
                result = new LockOperResult<LockRefreshResultData> { Code = LockOperResultCode.Exception, Message = string.Empty, Data = new LockRefreshResultData() };
                LicenseRequest req = NewRequest(iRequestOnLineV1, sysGuid, operId, branchNo, flag);
                Response<string> resp = RequestV1(req);
                result.Code = (LockOperResultCode)resp.Code;
                result.Message = resp.Message ?? string.Empty;
                result.Version = resp.Version;
                if (resp.Code == 0)
                {
                    string[] rd = SplitChecked(resp.Data, req, "服务返回的在线状态数据超时无效", "服务返回的在线状态数据异常");
                    // The length check makes a short reply count as offline instead of throwing; a
                    // four-field reply gives false.
                    result.Data.IsOnline = rd.Length > 4 && rd[4].Equals("Y");
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// V1退出
        /// </summary>
        public static int RegisterLogoutSoft(string sysGuid, string operId, string branchNo, int flag, ref LockOperResult<string> result, ref string msg)
        {
            try
            {
                result = new LockOperResult<string> { Code = LockOperResultCode.Exception, Message = string.Empty, Data = string.Empty };
                // Operator and branch are trimmed only here; login and refresh send them as given.
                Response<string> resp = RequestV1(NewRequest(LicenseRequestId.iRequestLogout, sysGuid, (operId ?? string.Empty).Trim(), (branchNo ?? string.Empty).Trim(), flag));
                result.Code = (LockOperResultCode)resp.Code;
                result.Message = resp.Message ?? string.Empty;
                // Logout does not run SplitChecked, so Data is passed back exactly as the service
                // sent it.
                result.Data = resp.Data ?? string.Empty;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 许可在线列表（请求号iRequestPrint，Data为“分店\t操作员”）：每行Tab分隔，1分店 2操作员 3后台在线 4前台在线 5后台时间 6前台时间 7后台机器码 8前台机器码 9客至在线。
        /// 失败时返回空列表，原因在errMsg
        /// </summary>
        public static List<OnlineUser> OnlineListSoftV2(string queryBranchNo, string queryOperId, ref string errMsg)
        {
            var result = new List<OnlineUser>();
            try
            {
                // The list is requested under the fixed operator 1001 and branch 0000, and the
                // filter itself travels in Data.
                LicenseRequest req = NewRequest(LicenseRequestId.iRequestPrint, string.Empty, "1001", "0000", 0);
                // An empty filter part is sent as an empty string beside the tab, so branch 0001
                // with no operator sends 0001 followed by a lone tab.
                req.Data = (queryBranchNo ?? string.Empty).Trim() + "\t" + (queryOperId ?? string.Empty).Trim();
                Response<string> resp = RequestV1(req);
                if (resp.Code != 0)
                {
                    // A service error yields an empty list plus the service message, or a default
                    // text when the service sends none.
                    errMsg = string.IsNullOrEmpty(resp.Message) ? "查询失败！" : resp.Message;
                    return result;
                }
                int rowNum = 1;
                foreach (string row in (resp.Data ?? string.Empty).Split('\n'))
                {
                    string[] f = row.Split('\t');
                    // Rows with fewer than 10 fields, such as a trailing empty line, are skipped
                    // and use no row number; field 0 is never read.
                    if (f.Length <= 9) continue;
                    // Time columns show --- when that side is offline. guid takes the front
                    // machine code (field 8) when the front is online, otherwise the back-office
                    // one (field 7).
                    result.Add(new OnlineUser
                    {
                        row_number = (rowNum++).ToString(),
                        branch_no = f[1],
                        oper_id = f[2],
                        web_online = f[3] == "1" ? "是" : "---",
                        pos_online = f[4] == "1" ? "是" : "---",
                        web_time = f[3] == "1" ? f[5] : "---",
                        pos_time = f[4] == "1" ? f[6] : "---",
                        guid = f[4] == "1" ? f[8] : f[7],
                        kz_online = f[9] == "1" ? "是" : "---"
                    });
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 发送V1请求：服务拒绝（无Data）时抛出LicHelperException，带服务的消息
        /// </summary>
        private static Response<string> RequestV1(LicenseRequest dataReq)
        {
            // Send has already thrown for a missing Data, so Content is present here.
            Response<DataContent> resp = Send(dataReq);
            // Unlike RequestChecked, this path verifies no signature; a reply that decrypts to
            // JSON null raises the exception below.
            Response<string> inner = JsonConvert.DeserializeObject<Response<string>>(SignatureTool.AESDecrypt(resp.Data.Content, "GB2312", AesKey, AesIv));
            if (inner == null)
            {
                throw new LicHelperException("许可服务返回的信息异常！");
            }
            return inner;
        }
    }
}
