/*
 * Implements the licence-service client behind the POS web service: login, online-status refresh,
 * logout, online-user listing, grant info, forced logout, version lookup, registration, demo-lock
 * extension, value-added feature checks and web payload encryption. Each operation builds a
 * LicenseRequest and calls LicenseInit to set the service URLs, AES key/IV and RSA public key. It
 * then sends the request through LicenseV2Request or a dedicated helper. Responses carrying signed
 * content are checked with an RSA/SHA1 signature over the content joined with branch, operator and
 * machine code, then AES-decrypted and parsed as tab- or line-separated fields. Integer-returning
 * methods use 0 to mean the call completed and -1 for an exception, with the service's own verdict
 * in result.Code. The dynamic key received at login is cached in LicenseHelperV2Common and reused
 * to decrypt later online refreshes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services;
using System.Web.UI;
using System.Xml.Serialization;

[WebService(Namespace = "http://pos.vendor.example/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[ToolboxItem(false)]
public partial class PosService : System.Web.Services.WebService
{
    /// <summary>
    /// Base64 body of the RSA public key used to verify licence responses; it is rebuilt by every
    /// LicenseInit call and stays null until LicenseInit has run, so signature checks must come
    /// after it.
    /// </summary>
    private StringBuilder _pubKeyPem;

    /// <summary>
    /// 登录(关于返回Json数据的说明.
    ///     请求代码非0时,只有Code和Message有内容,别的都是Null或空
    ///     应答代码非0时,只有Code、Message和Version三个有内容,别的都是Null或空
    /// </summary>
    /// <param name="sysGuid">机器码</param>
    /// <param name="operId">操作员编号</param>
    /// <param name="branchNo">分店编号</param>
    /// <param name="flag">标志: 0-登录; 1-Web登录; </param>
    /// <param name="tradev">应用程序的英文简称,或其它的应用标志名</param>
    /// <param name="dynamicKey">动态密码/动态密钥</param>
    /// <param name="data">子登录参数</param>
    /// <param name="result">返回的数据结果:值为空时出错,不为空时分析其Code != 0的Message说明的结果</param>
    /// <param name="msg">失败的具体信息</param>
    /// <param name="oneKey">强制登录时的一键值,传空表示不是传输的一键值</param>
    /// <returns>返回0是成功, 其它失败</returns>
    private int LoginSoftV2(String sysGuid, String operId, String branchNo, int flag, String tradeV, String dynamicKey, String data, ref LockOperResult<LockLoginResultData> result, ref String msg, String oneKey = "")
    {
        // Start from an Error result with empty content and sign, so any early exception leaves
        // the caller with a failure code rather than stale data.
        result = new LockOperResult<LockLoginResultData>
        {
            Code = LockOperResultCode.Error,
            Message = string.Empty,
            Data = new LockLoginResultData
            {
                Content = string.Empty,
                Sign = string.Empty
            }
        };
        try
        {
            // The caller's data travels in DbCheck, while Data carries the database version
            // wrapped in "[*]" markers on both sides.
            LicenseRequest dataReq = new LicenseRequest
            {
                RequId = LicenseRequestId.iRequestLoginV2,
                ProductId = 59,
                BranchNo = branchNo,
                OperId = operId,
                DbCheck = data,
                DbHost = LicenseHelperV2Common.DB_ADDR,
                DbName = LicenseHelperV2Common.DB_NAME,
                Flag = flag,
                SysGuid = sysGuid,
                OneKey = oneKey,
                Data = "[*]" + LicenseHelperV2Common.Db_V + "[*]"
            };
            // Must run before the request and the signature check, because it sets the URL, the
            // AES key/IV and _pubKeyPem used below.
            LicenseInit(LicenseHelperV2Common.DB_HOST);
            Response<DataContent> resp = LicenseV2Request(dataReq);
            // The signed string is the encrypted content followed by branch, operator and machine
            // code, each on its own line, so the signature binds the reply to this particular
            // request.
            string inString = ((Default)resp.Data).Content + "\n" + dataReq.BranchNo + "\n" + dataReq.OperId + "\n" + dataReq.SysGuid;
            // A signature mismatch throws, which the catch below turns into a -1 return with the
            // message in msg.
            bool bs = SignatureTool.RSACheckContent(inString, resp.Data.Sign, _pubKeyPem.ToString(), "GB2312", "SHA1", false);
            if (!bs)
            {
                throw new LicHelperException("许可服务返回的信息验签失败！");
            }
            // Login replies are decrypted with the fixed AES key and IV, not with a dynamic key.
            string jsons = SignatureTool.AESDecrypt(((Default)resp.Data).Content, "GB2312", _BS_AESKEY, _BS_AESVOR);
            Response<string> jsonrs = JsonConvert.DeserializeObject<Response<string>>(jsons);
            if (jsonrs == null)
            {
                throw new LicHelperException("许可服务返回的信息异常！");
            }
            // The service's numeric code is cast directly to LockOperResultCode, so result.Code
            // holds the service verdict even when this method returns 0.
            result.Code = (LockOperResultCode)jsonrs.Code;
            result.Message = jsonrs.Message ?? string.Empty;
            result.Version = jsonrs.Version;
            // For flag 1 the still-encrypted content and its signature are passed back unchanged,
            // and the tab-separated fields are not parsed here.
            if (dataReq.Flag == 1)
            {
                if (jsonrs.Code != 0)
                {
                    // A non-zero service code still returns 0, because the round trip succeeded;
                    // the caller must inspect result.Code and result.Message.
                    return 0;
                }
                result.Data.Content = ((Default)resp.Data).Content;
                result.Data.Sign = resp.Data.Sign;
            }
            else
            {
                // Data holds at least 14 tab-separated fields: timestamp, branch, operator,
                // product id, dynamic key, lock state, lock type, lock number, serial number,
                // system date, control identification, registration count, branch registration
                // count and customer; fewer fields raise an index exception.
                string[] rd = jsonrs.Data.Split('\t');
                DateTime cd = DateTime.ParseExact(rd[0], "yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture);
                TimeSpan tsp = DateTime.Now - cd;
                // The window is 45 minutes either way. A server stamp of 10:00 read at 10:50 gives
                // 50 minutes and is rejected, and so is a stamp 50 minutes in the future.
                if (Math.Abs(tsp.TotalMinutes) > 45)
                {
                    throw new LicHelperException("服务返回的登录数据超时无效");
                }
                int productTag = 0;
                string branchNoTag = rd[1];
                string operIdTag = rd[2];
                int.TryParse(rd[3], out productTag);
                // The echoed branch and operator must match the trimmed request values, ignoring
                // case, and the product id must be 59. A non-numeric product id parses to 0 and so
                // fails this check.
                if (!branchNoTag.Equals(dataReq.BranchNo.Trim(), StringComparison.CurrentCultureIgnoreCase) || !operIdTag.Equals(dataReq.OperId.Trim(), StringComparison.CurrentCultureIgnoreCase) || productTag != dataReq.ProductId)
                {
                    throw new LicHelperException("服务返回的登录数据异常");
                }
                // Lock state and type go through IntParse, so a malformed number becomes enum
                // value 0 instead of throwing.
                result.Data.DynamicKey = rd[4];
                int lockState = IntParse(rd[5]);
                result.Data.State = (LockState)lockState;
                int lockType = IntParse(rd[6]);
                result.Data.Type = (LockType)lockType;
                result.Data.LockNo = rd[7];
                result.Data.SerialNo = rd[8];
                result.Data.SysNewDate = rd[9];
                result.Data.ControlIdentification = rd[10];
                result.Data.RegNum = rd[11];
                result.Data.BranchRegNum = rd[12];
                result.Data.Customer = rd[13];
            }
            // The shared dynamic key is updated and persisted through DbDynamicKey only when it
            // changes. OnlineRefreshSoftV2 reads this cached key when the caller passes none.
            if (!string.IsNullOrEmpty(result.Data.DynamicKey))
            {
                string ldKey = LicenseHelperV2Common.DynamicKey;
                if (!ldKey.Equals(result.Data.DynamicKey))
                {
                    LicenseHelperV2Common.DynamicKey = result.Data.DynamicKey;
                    LicenseHelperV2Common.DbDynamicKey(result.Data.DynamicKey);
                }
            }
        }
        catch (Exception ex)
        {
            // Every failure, including a signature, timestamp or echo mismatch, ends here with the
            // exception text in msg and -1.
            msg = ex.Message;
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// 获取在线状态
    /// </summary>
    /// <param name="sysGuid"></param>
    /// <param name="operId"></param>
    /// <param name="branchNo"></param>
    /// <param name="flag"></param>
    /// <param name="dynamicKey"></param>
    /// <param name="data"></param>
    /// <param name="result"></param>
    /// <param name="msg"></param>
    /// <returns></returns>
    private int OnlineRefreshSoftV2(String sysGuid, String operId, String branchNo, int flag, String tradeV, String dynamicKey, String data, ref LockOperResult<LockLoginResultData> result, ref String msg, String oneKey = "")
    {
        // IsOnline starts false, so every path that does not reach the final field check reports
        // the user offline.
        result = new LockOperResult<LockLoginResultData>
        {
            Code = LockOperResultCode.Error,
            Message = string.Empty,
            Data = new LockLoginResultData
            {
                IsOnline = false,
                Content = string.Empty,
                Sign = string.Empty
            }
        };
        try
        {
            // Unlike login, the caller's data is sent as-is in Data, and no DbCheck is set.
            LicenseRequest dataReq = new LicenseRequest
            {
                RequId = LicenseRequestId.iRequestOnLineV2,
                ProductId = 59,
                BranchNo = branchNo,
                OperId = operId,
                DbHost = LicenseHelperV2Common.DB_ADDR,
                DbName = LicenseHelperV2Common.DB_NAME,
                Flag = flag,
                SysGuid = sysGuid,
                OneKey = oneKey,
                Data = data
            };
            LicenseInit(LicenseHelperV2Common.DB_HOST);
            Response<DataContent> resp = LicenseV2Request(dataReq);
            string inString = ((Default)resp.Data).Content + "\n" + dataReq.BranchNo + "\n" + dataReq.OperId + "\n" + dataReq.SysGuid;
            bool bs = SignatureTool.RSACheckContent(inString, resp.Data.Sign, _pubKeyPem.ToString(), "GB2312", "SHA1", false);
            // If the signature does not verify, nothing is parsed and the method still returns 0
            // with Code left at Error and IsOnline false.
            if (bs)
            {
                string jsons = string.Empty;
                Response<string> jsonrs = null;
                try
                {
                    // For flag 0 an empty key falls back to the dynamic key cached at login;
                    // online replies are decrypted with that key rather than the fixed AES key.
                    if (string.IsNullOrEmpty(dynamicKey) && dataReq.Flag == 0)
                    {
                        dynamicKey = LicenseHelperV2Common.DynamicKey;
                    }
                    jsons = SignatureTool.AESDecrypt(((Default)resp.Data).Content, "GB2312", dynamicKey, _BS_AESVOR);
                    // The reply is deserialized only when the decrypted text contains both "Code"
                    // and "Data" property names. A decryption or parse failure is swallowed here,
                    // which leaves jsonrs null and the result at Error.
                    if (jsons.IndexOf("\"Code\"") >= 0 && jsons.IndexOf("\"Data\"") >= 0)
                    {
                        jsonrs = JsonConvert.DeserializeObject<Response<String>>(jsons);
                    }
                }
                catch
                {
                }
                // Past this point result.Code reflects the service, but for flag 0 a stale
                // timestamp still throws and the method returns -1.
                if (jsonrs != null)
                {
                    result.Code = (LockOperResultCode)jsonrs.Code;
                    result.Message = jsonrs.Message ?? string.Empty;
                    result.Version = jsonrs.Version;
                    if (dataReq.Flag == 1)
                    {
                        result.Data.Content = ((Default)resp.Data).Content;
                        result.Data.Sign = resp.Data.Sign;
                    }
                    else
                    {
                        string[] rd = jsonrs.Data.Split('\t');
                        DateTime cd = DateTime.ParseExact(rd[0], "yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture);
                        TimeSpan tsp = DateTime.Now - cd;
                        // The same 45-minute window as login applies to the online-status
                        // timestamp.
                        if (Math.Abs(tsp.TotalMinutes) > 45)
                        {
                            throw new LicHelperException("服务返回的在线状态数据超时无效");
                        }
                        int productTag = 0;
                        string branchNoTag = rd[1];
                        string operIdTag = rd[2];
                        int.TryParse(rd[3], out productTag);
                        // The user is online only when branch, operator and product id all match
                        // the request and the fifth field is exactly "Y", compared
                        // case-sensitively.
                        result.Data.IsOnline = branchNoTag.Equals(dataReq.BranchNo.Trim(), StringComparison.CurrentCultureIgnoreCase)
                            && operIdTag.Equals(dataReq.OperId.Trim(), StringComparison.CurrentCultureIgnoreCase)
                            && productTag == dataReq.ProductId
                            && rd[4].Equals("Y");
                    }
                }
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
    /// 退出
    /// </summary>
    /// <param name="sysGuid"></param>
    /// <param name="operId"></param>
    /// <param name="branchNo"></param>
    /// <param name="flag"></param>
    /// <param name="tradev"></param>
    /// <param name="dynamicKey"></param>
    /// <param name="data"></param>
    /// <param name="result"></param>
    /// <param name="msg"></param>
    /// <param name="oneKey"></param>
    /// <returns></returns>
    private int LogoutSoftV2(String sysGuid, String operId, String branchNo, int flag, String tradeV, String dynamicKey, String data, ref LockOperResult<LockLoginResultData> result, ref String msg, String oneKey = "")
    {
        try
        {
            // Branch and operator are trimmed here, so a null branchNo or operId throws and the
            // method returns -1.
            LicenseRequest dataReq = new LicenseRequest
            {
                RequId = LicenseRequestId.iRequestLogout,
                ProductId = 59,
                BranchNo = branchNo.Trim(),
                OperId = operId.Trim(),
                DbHost = LicenseHelperV2Common.DB_ADDR,
                DbName = LicenseHelperV2Common.DB_NAME,
                Flag = flag,
                SysGuid = sysGuid,
                OneKey = oneKey,
                Data = string.Empty
            };
            LicenseInit(LicenseHelperV2Common.DB_HOST);
            // The result is created only after LicenseInit succeeds; the service's code and
            // message are copied straight from the Logout response.
            result = new LockOperResult<LockLoginResultData>();
            Response<string> resp = Logout(dataReq);
            result.Code = (LockOperResultCode)resp.Code;
            result.Message = resp.Message;
        }
        catch (Exception ex)
        {
            msg = ex.Message;
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// 查询在线列表
    /// </summary>
    /// <param name="tradeV"></param>
    /// <param name="errMsg"></param>
    /// <param name="queryBranchNo">查询分店编号</param>
    /// <param name="queryOperId">查询操作员编号</param>
    /// <param name="oneKey"></param>
    /// <returns></returns>
    private List<OnlineUser> OnlineListSoftV2(String tradeV, ref String errMsg, String queryBranchNo = "", String queryOperId = "", String oneKey = "")
    {
        // The list is returned in every case: it is empty on failure, and errMsg says why.
        List<OnlineUser> result = new List<OnlineUser>();
        try
        {
            // The listing is sent under fixed branch "0000" and operator "1001"; the filter goes
            // in Data as branch and operator joined by a tab, and empty strings are sent as-is.
            LicenseRequest dataReq = new LicenseRequest
            {
                RequId = LicenseRequestId.iRequestPrint,
                ProductId = 59,
                BranchNo = "0000",
                OperId = "1001",
                DbHost = LicenseHelperV2Common.DB_ADDR,
                DbName = LicenseHelperV2Common.DB_NAME,
                Flag = 0,
                SysGuid = string.Empty,
                OneKey = oneKey,
                Data = queryBranchNo.Trim() + "\t" + queryOperId.Trim()
            };
            LicenseInit(LicenseHelperV2Common.DB_HOST);
            Response<String> resp = ListOnline(dataReq);
            if (resp.Code == 0)
            {
                // Each line is one user and each field is tab-separated; lines with ten fields or
                // fewer, such as a trailing empty line, are skipped.
                string[] rows = resp.Data.Split(new string[] { "\n" }, StringSplitOptions.None);
                int rowNum = 1;
                foreach (string row in rows)
                {
                    string[] fields = row.Split(new string[] { "\t" }, StringSplitOptions.None);
                    if (fields.Length > 9)
                    {
                        // Field 3 is the web flag and field 4 the POS flag, both "1" when online.
                        // Fields 5 and 6 are the web and POS times, 7 and 8 the web and POS guids,
                        // and 9 a further online flag; the web guid is used when the web flag is
                        // set.
                        OnlineUser onlineuser = new OnlineUser()
                        {
                            row_number = rowNum.ToString(),
                            branch_no = fields[1],
                            oper_id = fields[2],
                            web_online = fields[3] == "1" ? "是" : "---",
                            pos_online = fields[4] == "1" ? "是" : "---",
                            web_time = fields[3] == "1" ? fields[5] : "---",
                            pos_time = fields[4] == "1" ? fields[6] : "---",
                            guid = fields[3] == "1" ? fields[7] : fields[8],
                            kz_online = fields[9] == "1" ? "是" : "---"
                        };
                        // When both web and POS are online, the entry is split in two: this entry
                        // keeps only the web data. Starting from rowNum 1, the POS row is numbered
                        // 2 and added first, rowNum then moves to 3, and the web row numbered 1 is
                        // added after it.
                        if (fields[3] == "1" && fields[4] == "1")
                        {
                            onlineuser.pos_online = "---";
                            onlineuser.pos_time = "---";
                            onlineuser.kz_online = "---";
                            result.Add(new OnlineUser()
                            {
                                row_number = (++rowNum).ToString(),
                                branch_no = fields[1],
                                oper_id = fields[2],
                                web_online = "---",
                                pos_online = fields[4] == "1" ? "是" : "否",
                                web_time = "---",
                                pos_time = fields[6],
                                guid = fields[8],
                                kz_online = fields[9] == "1" ? "是" : "否"
                            });
                        }
                        rowNum++;
                        result.Add(onlineuser);
                    }
                }
            }
            else if (!string.IsNullOrEmpty(resp.Message))
            {
                // A non-zero code uses the service message when present, otherwise the fixed
                // "query failed" text.
                errMsg = resp.Message;
            }
            else
            {
                errMsg = "查询失败！";
            }
        }
        catch (Exception ex)
        {
            // Exceptions from setup, the request or parsing leave the list as built so far, which
            // is normally empty.
            errMsg = ex.Message;
        }
        return result;
    }

    /// <summary>
    /// 获取授权信息
    /// </summary>
    /// <param name="sysGuid"></param>
    /// <param name="operId"></param>
    /// <param name="branchNo"></param>
    /// <param name="flag"></param>
    /// <param name="dynamicKey"></param>
    /// <param name="result"></param>
    /// <param name="message"></param>
    private int GrantInfoSoftV2(string sysGuid, string operId, string branchNo, int flag, string tradeV, string dynamicKey, ref LockOperResult<LockGrantResultData> result, ref string message)
    {
        try
        {
            // The result is created inside the try, so an exception from this point on reaches the
            // catch with result already set to Error.
            result = new LockOperResult<LockGrantResultData>
            { Code = LockOperResultCode.Error, Data = new LockGrantResultData(), Message = string.Empty };
            LicenseRequest dataReq = new LicenseRequest
            {
                RequId = LicenseRequestId.iRequestGrantInfoV2,
                ProductId = 59,
                BranchNo = branchNo,
                OperId = operId,
                DbHost = LicenseHelperV2Common.DB_ADDR,
                DbName = LicenseHelperV2Common.DB_NAME,
                Flag = 0,
                SysGuid = sysGuid ?? string.Empty,
                Data = string.Empty
            };
            LicenseInit(LicenseHelperV2Common.DB_HOST);
            Response<DataContent> resp = LicenseV2Request(dataReq);
            // The signed string has the same shape as for login: content, branch, operator and
            // machine code separated by newlines. SysGuid has already been coalesced to empty.
            string inString = ((Default)resp.Data).Content + "\n" + dataReq.BranchNo + "\n" + dataReq.OperId + "\n" + dataReq.SysGuid;
            bool bs = SignatureTool.RSACheckContent(inString, resp.Data.Sign, _pubKeyPem.ToString(), "GB2312", "SHA1", false);
            // If the signature fails, the result stays Error with empty data, but the method still
            // returns 0; only an exception gives -1.
            if (bs)
            {
                ((Default)resp.Data).Content = SignatureTool.AESDecrypt(((Default)resp.Data).Content, "GB2312", _BS_AESKEY, _BS_AESVOR);
                Response<string> respStr = JsonConvert.DeserializeObject<Response<string>>(((Default)resp.Data).Content);
                result.Code = (LockOperResultCode)respStr.Code;
                result.Message = respStr.Message;
                //按照\r\n进行分割
                var listSplit = Regex.Split(respStr.Data, "\r\n", RegexOptions.IgnoreCase);
                // Data holds at least 11 CRLF-separated lines; with fewer lines only the code and
                // message are filled.
                if (listSplit.Length >= 11)
                {
                    result.Data.LockNo = listSplit[0];
                    result.Data.SerialNo = listSplit[1];
                    // Any state text other than the exact registered marker maps to Inited, and
                    // the client and branch counts become 0 when not numeric.
                    result.Data.State = listSplit[2].Equals("注册") ? LockState.Registered : LockState.Inited;
                    result.Data.ClientNumber = IntParse(listSplit[3]);
                    result.Data.Customer = listSplit[4];
                    result.Data.Area = listSplit[5];
                    result.Data.RegisterDate = listSplit[6];
                    result.Data.PurchaseDate = listSplit[7];
                    result.Data.Agent = listSplit[8];
                    result.Data.BranchNumber = IntParse(listSplit[9]);
                    // IsDemo is true only when the eleventh line equals the demo-lock text
                    // exactly.
                    result.Data.IsDemo = listSplit[10].Equals("演示锁");
                }
            }
            return 0;
        }
        catch (Exception ex)
        {
            message = ex.Message;
        }
        return -1;
    }

    /// <summary>
    /// 强制在线用户下线
    /// </summary>
    /// <param name="sysGuid"></param>
    /// <param name="outOperId"></param>
    /// <param name="outBranchNo"></param>
    /// <param name="outFlag"></param>
    /// <param name="tradeV"></param>
    /// <param name="dynamicKey"></param>
    private bool ForceOutSoftV2(String sysGuid, String outOperId, String outBranchNo, int outFlag, String tradeV, String dynamicKey, ref LockOperResult<LockLoginResultData> result, ref String msg)
    {
        try
        {
            // The request is sent under fixed branch "0000" and operator "1001"; the user to
            // disconnect is identified by trimmed branch, trimmed operator and flag, joined by
            // tabs in Data.
            LicenseRequest dataReq = new LicenseRequest
            {
                RequId = LicenseRequestId.iRequestForciblyOut,
                ProductId = 59,
                BranchNo = "0000",
                OperId = "1001",
                DbHost = LicenseHelperV2Common.DB_ADDR,
                DbName = LicenseHelperV2Common.DB_NAME,
                Flag = 0,
                SysGuid = string.Empty,
                Data = outBranchNo.Trim() + "\t" + outOperId.Trim() + "\t" + outFlag.ToString()
            };
            LicenseInit(LicenseHelperV2Common.DB_HOST);
            // The ForciblyOut result is returned as-is; false is returned either when the service
            // refuses or when an exception sets msg.
            return ForciblyOut(dataReq);
        }
        catch (Exception ex)
        {
            msg = ex.Message;
        }
        return false;
    }

    /// <summary>
    /// 获取许可服务端版本号
    /// </summary>
    /// <param name="sysGuid"></param>
    /// <param name="operId"></param>
    /// <param name="branchNo"></param>
    /// <param name="flag"></param>
    /// <param name="tradev"></param>
    /// <param name="dynamicKey"></param>
    /// <param name="result"></param>
    /// <param name="msg"></param>
    private int LicenseVSoftV2(string sysGuid, string operId, string branchNo, int flag, string tradeV, string dynamicKey, ref LockOperResult<LockLoginResultData> result, ref string msg)
    {
        try
        {
            result = new LockOperResult<LockLoginResultData>
            {
                Code = LockOperResultCode.Error,
                Data = new LockLoginResultData { },
                Message = string.Empty
            };
            LicenseInit(LicenseHelperV2Common.DB_HOST);
            // The version endpoint is fetched with a GET; an empty reply leaves the result at
            // Error with a 0 return.
            string versionStr = HttpGet(_url_version);
            if (!string.IsNullOrEmpty(versionStr))
            {
                Response<Default> version = JsonConvert.DeserializeObject<Response<Default>>(versionStr);
                versionStr = version.Data.Content ?? string.Empty;
                // The content must be "encrypted|signature" with the separator after index 0; a
                // leading "|" or no separator leaves the result at Error.
                int spdx = versionStr.IndexOf("|");
                if (spdx > 0)
                {
                    string dec = versionStr.Substring(0, spdx);
                    string sgn = versionStr.Substring(spdx + 1);
                    string pubKey = "-----BEGIN PUBLIC KEY-----\r\n";
                    pubKey += "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQCgLR4eVK87PdGPCMemyqFpnfZZ\r\n";
                    pubKey += "eZGhw02RE08tX7Jyv5EBMy05rl9+7TowvK/lDFxyPgT238SPTrkySSuY+/8Mems1\r\n";
                    pubKey += "QgEJ0zcpkjHsGxcMp8GlSi5IOBxQ9TWlF+0deJgiw4qtv6U6c0ryLAlp4FOyYKqq\r\n";
                    pubKey += "sp8Mrtimnh9K4CafAwIDAQAB\r\n";
                    pubKey += "-----END PUBLIC KEY-----\r\n";
                    // The version payload uses its own AES key/IV and is verified with the
                    // embedded PEM key below, not with _pubKeyPem.
                    dec = SignatureTool.AESDecrypt(dec, "GB2312", "<VERSION_AES_KEY>", "<VERSION_AES_IV>");
                    RSACryptoServiceProvider rsa = new RSACryptoServiceProvider { PersistKeyInCsp = false };
                    rsa.LoadPublicKeyPEM(pubKey);
                    SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
                    // The signature is RSA with SHA1 over the GB2312 bytes of the decrypted text,
                    // and is compared against the Base64-decoded part after the "|".
                    bool verifyok = rsa.VerifyData(Encoding.GetEncoding("GB2312").GetBytes(dec), sha1, Convert.FromBase64String(sgn));
                    if (verifyok)
                    {
                        // Both timestamps use the fixed "yyyy-MM-dd HH:mm:ss" layout, so string
                        // comparison orders them by time. The signed time in the second tab field
                        // must be no older than five minutes; 10:00:00 checked at 10:04 passes,
                        // and checked at 10:06 fails.
                        string dt = DateTime.Now.AddMinutes(-5).ToString("yyyy-MM-dd HH:mm:ss");
                        string[] dts = dec.Split('\t');
                        if (dts.Length >= 2 && dt.CompareTo(dts[1]) <= 0)
                        {
                            result.Code = LockOperResultCode.Success;
                            result.Message = string.Empty;
                            result.Data.Content = dts[0];
                        }
                    }
                }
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
    /// 注册接口
    /// </summary>
    /// <param name="sysGuid"></param>
    /// <param name="operId"></param>
    /// <param name="branchNo"></param>
    /// <param name="flag"></param>
    /// <param name="tradeV"></param>
    /// <param name="dynamicKey"></param>
    /// <param name="result"></param>
    /// <param name="msg"></param>
    /// <returns></returns>
    private int RegisterSoftV2(String sysGuid, String operId, String branchNo, int flag, String tradeV, String dynamicKey, ref LockOperResult<LockLoginResultData> result, ref String msg)
    {
        try
        {
            // Here sysGuid carries the registration key; it goes into Data after a leading "1"
            // line, while the request itself uses the fixed branch and operator and an empty
            // SysGuid.
            string licKey = sysGuid;
            LicenseRequest dataReq = new LicenseRequest
            {
                RequId = LicenseRequestId.iRequestRegistered,
                ProductId = 59,
                BranchNo = "0000",
                OperId = "1001",
                DbHost = LicenseHelperV2Common.DB_ADDR,
                DbName = LicenseHelperV2Common.DB_NAME,
                Flag = 0,
                SysGuid = string.Empty,
                Data = "1\r\n" + licKey.Trim()
            };
            LicenseInit(LicenseHelperV2Common.DB_HOST);
            result = new LockOperResult<LockLoginResultData>();
            // The service code and message are copied into a fresh result; a null sysGuid throws
            // on Trim and returns -1 before any request.
            Response<string> resp = UserRegist(dataReq);
            result.Code = (LockOperResultCode)resp.Code;
            result.Message = resp.Message;
        }
        catch (Exception ex)
        {
            msg = ex.Message;
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// 演示锁延时
    /// </summary>
    /// <param name="sysGuid"></param>
    /// <param name="operId"></param>
    /// <param name="branchNo"></param>
    /// <param name="flag"></param>
    /// <param name="tradeV"></param>
    /// <param name="dynamicKey"></param>
    /// <param name="result"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    private int DelaySoftV2(string sysGuid, string operId, string branchNo, int flag, string tradeV, string dynamicKey, ref LockOperResult<LockLoginResultData> result, ref string message)
    {
        try
        {
            // The demo extension sends the trimmed machine code in Data as well as in SysGuid.
            string licKey = sysGuid;
            LicenseRequest dataReq = new LicenseRequest
            {
                RequId = LicenseRequestId.iRequestDelay,
                ProductId = 59,
                BranchNo = branchNo,
                OperId = operId,
                DbHost = LicenseHelperV2Common.DB_ADDR,
                DbName = LicenseHelperV2Common.DB_NAME,
                Flag = 0,
                SysGuid = sysGuid,
                Data = licKey.Trim()
            };
            LicenseInit(LicenseHelperV2Common.DB_HOST);
            Response<string> resp = UserDelay(dataReq);
            result = new LockOperResult<LockLoginResultData>();
            result.Code = (LockOperResultCode)resp.Code;
            result.Message = resp.Message;
        }
        catch (Exception ex)
        {
            message = ex.Message;
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// 增值功能授权检查
    /// </summary>
    /// <param name="sysGuid"></param>
    /// <param name="operId"></param>
    /// <param name="branchNo"></param>
    /// <param name="flag"></param>
    /// <param name="tradeV"></param>
    /// <param name="dynamicKey"></param>
    /// <param name="result"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    private int ValueAddedFunV2(string sysGuid, string operId, string branchNo, int flag, string tradeV, string dynamicKey, ref LockOperResult<LockLoginResultData> result, ref string message)
    {
        try
        {
            //sysGuid-检就项目编号 
            string licKey = sysGuid.Trim();
            string oprId = operId.Trim();
            string fixedReportSuffix = licKey + "\t" + oprId;
            // No ProductId is set here, unlike the other requests; Data is the trimmed project
            // number and operator joined by a tab.
            LicenseRequest dataReq = new LicenseRequest
            {
                RequId = LicenseRequestId.iRequestCheckFunValueV2,
                BranchNo = branchNo,
                OperId = operId,
                DbHost = LicenseHelperV2Common.DB_ADDR,
                DbName = LicenseHelperV2Common.DB_NAME,
                Flag = 0,
                SysGuid = sysGuid,
                Data = fixedReportSuffix
            };
            // Project number "24" switches to the face-recognition check, which sends branch and
            // trimmed operator instead of project number and operator.
            if (licKey == "24")
            {
                dataReq.RequId = LicenseRequestId.iRequestCheckFaceRecognitionV2;
                dataReq.Data = branchNo + "\t" + oprId;
            }
            LicenseInit(LicenseHelperV2Common.DB_HOST);
            // Only the boolean from CheckFunValue is returned; result is not touched by this
            // method.
            return CheckFunValue(dataReq) ? 0 : -1;
        }
        catch (Exception ex)
        {
            message = ex.Message;
        }
        return -1;
    }

    /// <summary>
    /// 在线网页接口加解密
    /// </summary>
    /// <param name="sysGuid"></param>
    /// <param name="operId"></param>
    /// <param name="branchNo"></param>
    /// <param name="flag"></param>
    /// <param name="tradeV"></param>
    /// <param name="dynamicKey"></param>
    /// <param name="result"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    private int WebPayDataEncrypt(string sysGuid, string operId, string branchNo, int flag, string tradeV, string dynamicKey, ref LockOperResult<LockLoginResultData> result, ref string message)
    {
        result = new LockOperResult<LockLoginResultData>() { Code = LockOperResultCode.Error, Message = string.Empty, Data = new LockLoginResultData() };
        try
        {
            // The payload to encrypt arrives in dynamicKey and is sent trimmed as Data; no DbHost
            // is set on this request.
            string licKey = dynamicKey.Trim();
            LicenseRequest dataReq = new LicenseRequest
            {
                RequId = LicenseRequestId.iRequestWebDataEncrypt,
                BranchNo = branchNo,
                OperId = operId,
                DbName = LicenseHelperV2Common.DB_NAME,
                Flag = flag,
                SysGuid = sysGuid,
                Data = licKey
            };
            LicenseInit(LicenseHelperV2Common.DB_HOST);
            Response<DataContent> resp = LicenseV2Request(dataReq);
            // The outer response code is checked first; the inner payload is then decrypted with
            // the fixed AES key, and no signature check is made.
            if (resp.Code != 0)
            {
                throw new LicHelperException(resp.Message);
            }
            ((Default)resp.Data).Content = SignatureTool.AESDecrypt(((Default)resp.Data).Content, "GB2312", _BS_AESKEY, _BS_AESVOR);
            // A null parse or a non-zero inner code throws, so only a fully successful reply fills
            // Content and sets Success.
            Response<String> respStr = JsonConvert.DeserializeObject<Response<String>>(((Default)resp.Data).Content);
            if (respStr == null)
            {
                throw new LicHelperException("许可服务返回数据异常");
            }
            if (respStr.Code != 0)
            {
                throw new LicHelperException(resp.Message);
            }
            result.Data.Content = respStr.Data;
            result.Code = LockOperResultCode.Success;
            return 0;
        }
        catch (Exception ex)
        {
            message = ex.Message;
            // The exception text is copied to both message and result.Message, and the method
            // returns -1.
            result.Message = ex.Message ?? "请求许可服务失败";
        }
        return -1;
    }


    /// <summary>
    /// 判断是否是最新授权服务器
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    private bool IsLicenseVersionLower(ref string msg)
    {
        try
        {
            //获取服务器版本号
            LockOperResult<LockLoginResultData> result = null;
            string Version = string.Empty;
            // The version is requested under fixed operator "1001" and branch "0000". Any failure,
            // including an unverified or stale reply, leaves Version empty and returns false.
            if (LicenseVSoftV2("", "1001", "0000", 0, "", "", ref result, ref msg) == 0)
            {
                if (result != null && result.Code == LockOperResultCode.Success)
                {
                    Version = result.Data.Content;
                }
            }

            if (string.IsNullOrEmpty(Version))
            {
                return false;
            }
            bool lower = CompareVersion("1.0.3.21", Version);
            return lower;
        }
        catch (Exception ex)
        {
            msg = ex.Message;
        }
        return false;
    }

    /// <summary>
    /// 判断是是版本是否低于服务端版本
    /// </summary>
    /// <param name="v1">top3</param>
    /// <param name="v2">top3</param>
    /// <returns></returns>
    private bool CompareVersion(string v1, string v2)
    {
        string[] v1s = v1.Split('.');
        string[] v2s = v2.Split('.');
        // A v1 without exactly four parts always gives false, while a v2 with fewer than four
        // parts gives true. Non-numeric parts count as 0 through IntParse.
        if (v1s.Length == 4)
        {
            if (v2s.Length < 4)
            {
                return true;
            }
            bool lower = false;
            for (int i = 0; i < 4; i++)
            {
                if (IntParse(v1s[i]) > IntParse(v2s[i]))
                {
                    lower = true;
                    break;
                }
                else if (IntParse(v1s[i]) < IntParse(v2s[i]))
                {
                    break;
                }
            }
            return lower;
        }
        return false;
    }

    /// <summary>
    /// Int转换
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private int IntParse(string str)
    {
        // Null, empty or non-numeric text yields 0, so callers cannot tell a real 0 from a parse
        // failure.
        int ret = 0;
        int.TryParse(str, out ret);
        return ret;
    }

    /// <summary>
    /// 许可服务初始化
    /// </summary>
    private void LicenseInit(string host)
    {
        // Both endpoints use the trimmed host on port 15150: the licence check path for POST
        // requests and the Version path for HttpGet.
        _url = "http://" + host.Trim() + ":15150/check/lsv3";
        _url_version = "http://" + host.Trim() + ":15150/Version";
        _BS_AESKEY = "<LICENSE_AES_KEY>";
        _BS_AESVOR = "<LICENSE_AES_IV>";
        // The key body is rebuilt from scratch on each call, so repeated initialisation does not
        // append to an older key.
        this._pubKeyPem = new StringBuilder();
        this._pubKeyPem.Append("MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDfQAa/oZekBwCjjUMtx8EP/Xrx");
        this._pubKeyPem.Append("17EV5hfc4MooWa7v+TFGf12qhAJxA+CAZ9eHXXqpUSHdiveB2o+mBm3LI1sVPVBN");
        this._pubKeyPem.Append("R7rXs5eBbtUwORg+c4mpLh6CsQ0c9c33I7kp+5g7PxbzbyrhWbyDn82WY4Uhc+8R");
        this._pubKeyPem.Append("vj8ph7DJl7FJQz5MHQIDAQAB");
    }

    /// <summary>
    /// 响应授权服务
    /// </summary>
    private Response<DataContent> LicenseV2Request(LicenseRequest dataReq)
    {
        try
        {
            //序列化许可请求器为字符串数据
            String reqJson = JsonConvert.SerializeObject(dataReq);
            // The serialized request is posted as JSON, and the reply is deserialized into a
            // Response whose Data carries the content and its signature.
            String respJson = HttpPost(reqJson, false);
            //读取许可服务器返回的json数据
            Response<DataContent> dataResp = JsonConvert.DeserializeObject<Response<DataContent>>(respJson);
            return dataResp;
        }
        catch (Exception ex)
        {
            // Network, serialization and parse errors are all rethrown as LicHelperException with
            // the original error as the inner exception, and callers turn this into their -1 path.
            throw new LicHelperException("请求许可服务异常", ex);
        }
    }

    //API DLL引入


    [DllImport("Iphlpapi.dll")]
    private extern static int SendARP(Int32 dest, Int32 host, ref Int64 mac, ref Int32 length);

    /// <summary>
    /// inet_addr turns a dotted IPv4 string into a 32-bit address in network byte order, the form
    /// SendARP expects for its destination.
    /// </summary>
    [DllImport("Ws2_32.dll")]
    private extern static Int32 inet_addr(string ip);
}
