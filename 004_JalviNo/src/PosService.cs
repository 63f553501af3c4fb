/*
 * Exposes point-of-sale web methods that read and write terminal settings, function and PLU key
 * layouts, branch and terminal lists, MAC address bindings and update file versions. Most of them
 * create a fresh PosServiceBll per call, pass its result back and often name the returned
 * DataTable first. Key-layout uploads follow a snapshot, delete, insert sequence and rebuild the
 * old rows when a step fails. Settings files are read from and written to fixed .ini files under
 * the site root, chosen by a numeric set type. Private licence helpers serialise a LicenseRequest,
 * send it through HttpPost to _url, then decrypt the reply envelope and parse the inner result;
 * they all share the URL and AES fields.
 */
using Newtonsoft.Json;
using EVMETOR.Common;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Web;
using System.Web.Services;

public partial class PosService : System.Web.Services.WebService
{
    #region 许可处理

    /// <summary>
    /// HttpPost reads _url on every licence call as the only endpoint it posts to; it starts empty
    /// here.
    /// </summary>
    string _url = string.Empty;
    string _url_version = string.Empty;
    /// <summary>
    /// _BS_AESKEY and _BS_AESVOR are passed together as the last two arguments of every AESEncrypt
    /// and AESDecrypt call in the licence helpers, so the request and reply sides use the same
    /// pair.
    /// </summary>
    string _BS_AESKEY = string.Empty;
    string _BS_AESVOR = string.Empty;


    /// <summary>
    /// 许可注销
    /// </summary>
    /// <returns></returns>
    private Response<string> Logout(LicenseRequest dataReq)
    {
        Response<string> result = null;
        try
        {
            // The request is serialised to plain JSON here; encryption happens inside HttpPost
            // because signed is left false.
            string dataReqJson = JsonConvert.SerializeObject(dataReq);
            string respJsonStr = HttpPost(dataReqJson);

            // The outer reply is a Response<DataContent> whose Data.Content is AES-encrypted
            // GB2312 text; it is decrypted in place and parsed a second time as the inner
            // Response<string> that carries Code, Message and Data.
            Response<DataContent> resp = JsonConvert.DeserializeObject<Response<DataContent>>(respJsonStr);
            resp.Data.Content = SignatureTool.AESDecrypt(resp.Data.Content, "GB2312", _BS_AESKEY, _BS_AESVOR);
            result = JsonConvert.DeserializeObject<Response<string>>(resp.Data.Content);
            // A nonzero Code turns the service's own Message into a LicHelperException, so a
            // result that is returned always has Code 0.
            if (result.Code != 0)
            {
                throw new LicHelperException(result.Message);
            }
        }
        catch (LicHelperException ex)
        {
            // LicHelperException instances, including the one raised for a nonzero Code, pass out
            // unchanged; any other failure (network, JSON, decryption, a null Data) is wrapped
            // below with an operation-specific message and the original as the inner exception.
            throw ex;
        }
        catch (Exception ex)
        {
            throw new LicHelperException("请求许可服务注销异常", ex);
        }
        return result;
    }

    /// <summary>
    /// 许可在线终端列表
    /// </summary>
    /// <returns></returns>
    private Response<string> ListOnline(LicenseRequest dataReq)
    {
        Response<string> result = null;
        try
        {
            // Same request and reply path as Logout; only the wrap message for unexpected failures
            // differs.
            string dataReqJson = JsonConvert.SerializeObject(dataReq);
            string respJsonStr = HttpPost(dataReqJson);

            Response<DataContent> resp = JsonConvert.DeserializeObject<Response<DataContent>>(respJsonStr);
            resp.Data.Content = SignatureTool.AESDecrypt(resp.Data.Content, "GB2312", _BS_AESKEY, _BS_AESVOR);
            result = JsonConvert.DeserializeObject<Response<string>>(resp.Data.Content);
            if (result.Code != 0)
            {
                throw new LicHelperException(result.Message);
            }
        }
        catch (LicHelperException ex)
        {
            throw ex;
        }
        catch (Exception ex)
        {
            throw new LicHelperException("请求许可服务在线列表异常", ex);
        }
        return result;
    }

    /// <summary>
    /// 许可-踢人
    /// </summary>
    /// <returns></returns>
    private bool ForciblyOut(LicenseRequest dataReq)
    {
        try
        {
            string dataReqJson = JsonConvert.SerializeObject(dataReq);
            string respJsonStr = HttpPost(dataReqJson);

            Response<DataContent> resp = JsonConvert.DeserializeObject<Response<DataContent>>(respJsonStr);
            resp.Data.Content = SignatureTool.AESDecrypt(resp.Data.Content, "GB2312", _BS_AESKEY, _BS_AESVOR);
            Response<string> result = JsonConvert.DeserializeObject<Response<string>>(resp.Data.Content);
            // Returns true only when the inner Code is 0; every other outcome leaves as a
            // LicHelperException, so this method never returns false.
            if (result.Code != 0)
            {
                throw new LicHelperException(result.Message);
            }
            else
            {
                return true;
            }
        }
        catch (LicHelperException ex)
        {
            throw ex;
        }
        catch (Exception ex)
        {
            throw new LicHelperException("请求许可服务踢人异常", ex);
        }
    }

    /// <summary>
    /// 许可-注册
    /// </summary>
    /// <returns></returns>
    private Response<string> UserRegist(LicenseRequest dataReq)
    {
        try
        {
            string dataReqJson = JsonConvert.SerializeObject(dataReq);
            string respJsonStr = HttpPost(dataReqJson);

            Response<DataContent> resp = JsonConvert.DeserializeObject<Response<DataContent>>(respJsonStr);
            resp.Data.Content = SignatureTool.AESDecrypt(resp.Data.Content, "GB2312", _BS_AESKEY, _BS_AESVOR);
            // Unlike Logout, the inner Code is not checked here, so a service-side rejection comes
            // back as a normal result and the caller must inspect Code and Message.
            Response<string> result = JsonConvert.DeserializeObject<Response<string>>(resp.Data.Content);

            return result;
        }
        catch (LicHelperException ex)
        {
            throw ex;
        }
        catch (Exception ex)
        {
            throw new LicHelperException("请求许可服务注册异常", ex);
        }
    }

    /// <summary>
    /// 许可-延期
    /// </summary>
    /// <returns></returns>
    private Response<string> UserDelay(LicenseRequest dataReq)
    {
        try
        {
            string dataReqJson = JsonConvert.SerializeObject(dataReq);
            string respJsonStr = HttpPost(dataReqJson);

            Response<DataContent> resp = JsonConvert.DeserializeObject<Response<DataContent>>(respJsonStr);
            resp.Data.Content = SignatureTool.AESDecrypt(resp.Data.Content, "GB2312", _BS_AESKEY, _BS_AESVOR);
            // As in UserRegist, the result is returned whatever its Code; only transport, parsing
            // or decryption failures become exceptions.
            Response<string> result = JsonConvert.DeserializeObject<Response<string>>(resp.Data.Content);

            return result;
        }
        catch (LicHelperException ex)
        {
            throw ex;
        }
        catch (Exception ex)
        {
            throw new LicHelperException("请求许可服务延期异常", ex);
        }
    }

    /// <summary>
    /// 检测该增值功能是否可用<br />
    /// 1、网络通信失败（不用验签）<br />
    /// 2、服务返回异常消息（不用验签）<br />
    /// 3、服务返回服务端时间和增值功能数据（需验签）<br />
    /// </summary>
    /// <returns></returns>
    private bool CheckFunValue(LicenseRequest dataReq)
    {
        try
        {
            string dataReqJson = JsonConvert.SerializeObject(dataReq);
            string respJsonStr = HttpPost(dataReqJson);

            Response<DataContent> resp = JsonConvert.DeserializeObject<Response<DataContent>>(respJsonStr);
            // The signed text is the still-encrypted Content followed by the request's BranchNo,
            // OperId and SysGuid, joined by newlines, so a reply signed for a different branch,
            // operator or id fails the check.
            string source = resp.Data.Content + "\n" + dataReq.BranchNo + "\n" + dataReq.OperId + "\n" + dataReq.SysGuid;
            // Verification uses _pubKeyPem with SHA1 over GB2312 bytes and runs before decryption;
            // a failed check throws without decrypting anything.
            if (!SignatureTool.RSACheckContent(source, resp.Data.Sign, _pubKeyPem.ToString(), "GB2312", "SHA1", false))
            { // 验签不通过
                throw new LicHelperException("服务返回的增值功能数据验签失败");
            }

            // 验签通过
            resp.Data.Content = SignatureTool.AESDecrypt(resp.Data.Content, "GB2312", _BS_AESKEY, _BS_AESVOR);

            Response<string> result = JsonConvert.DeserializeObject<Response<string>>(resp.Data.Content);

            // Inner Data is tab-separated: field 0 is the server time as yyyy-MM-dd HH:mm:ss and
            // field 1 is the feature flag; a reply with fewer than two fields raises an index
            // error that is wrapped below.
            string[] dataContent = result.Data.Split('\t');
            // 服务端时间
            DateTime serverTime = DateTime.ParseExact(dataContent[0], "yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture);
            // Example: if the server time is 50 minutes behind the local clock, ts is +50 minutes
            // and the check throws; at 30 minutes either way it passes. Math.Abs makes the window
            // symmetric, so a local clock running behind the server is judged the same way.
            TimeSpan ts = DateTime.Now - serverTime;// 本地时间与服务器时间间隔
            if (Math.Abs(ts.TotalMinutes) > 45)
            {// 与服务端时间差大于45分钟，服务返回的增值功能数据被认为超时无效
                throw new LicHelperException("服务返回的增值功能数据超时无效");
            }
            // Only the exact lowercase text true enables the feature; True, 1 or any other value
            // returns false.
            return dataContent[1].Equals("true");
        }
        catch (LicHelperException ex)
        {
            throw ex;
        }
        catch (Exception ex)
        {
            throw new LicHelperException("请求许可服务检测增值功能异常", ex);
        }
    }

    /// <summary>
    /// Builds the wire request for every licence helper: encrypt unless signed is true, wrap the
    /// content in a Request&lt;Default&gt; with Version 1.0.0, serialise it, and post it to _url.
    /// </summary>
    private string HttpPost(string dataReqJson, bool signed = false)
    {
        string enJsonStr = string.Empty;

        string respJsonStr = string.Empty;
        if (signed)
        {
            enJsonStr = dataReqJson;
        }
        else
        {
            enJsonStr = SignatureTool.AESEncrypt(dataReqJson, "GB2312", _BS_AESKEY, _BS_AESVOR);
        }
        Request<Default> dataReq = new Request<Default>
        {
            Version = "1.0.0",
            Data = new Default
            {
                Content = enJsonStr
            }
        };
        enJsonStr = JsonConvert.SerializeObject(dataReq);

        try
        {
            respJsonStr = LicenseHelperV2Common.Post(_url, enJsonStr);
        }
        catch
        {
            // Any exception from the first post triggers exactly one retry with the same body; if
            // the retry also fails, its exception reaches the licence helper, which wraps it. The
            // same body may therefore reach the service twice when the first attempt failed after
            // sending.
            respJsonStr = LicenseHelperV2Common.Post(_url, enJsonStr);
        }
        return respJsonStr;
    }

    /// <summary>
    /// Performs a GET with an 8-second timeout and returns the body decoded as UTF-8; on any
    /// failure the request is aborted before the exception is rethrown.
    /// </summary>
    private string HttpGet(string url)
    {
        HttpWebRequest req = null;
        try
        {
            req = WebRequest.Create(url) as HttpWebRequest;
            req.Method = "GET";
            req.Timeout = 8000;
            req.ContentLength = 0;
            // NoCacheNoStore sends each call to the server rather than answering from a cached
            // copy.
            req.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
            using (WebResponse webResp = req.GetResponse())
            {
                using (Stream respStream = webResp.GetResponseStream())
                {
                    using (StreamReader respStreamReader = new StreamReader(respStream, Encoding.UTF8))
                    {
                        return respStreamReader.ReadToEnd();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            if (req != null)
            {
                req.Abort();
            }
            throw ex;
        }
    }
    #endregion



    /// <summary>
    /// Runs exec against a new PosServiceBll and returns its value; any exception is logged through
    /// SaveErrorLog with time, throwing method and message, and defaultValue is returned instead,
    /// so callers cannot tell a failure from a genuine default result.
    /// </summary>
    private T ExecuteMethod<T>(Func<PosServiceBll, T> exec, T defaultValue = default(T))
    {
        PosServiceBll bll = new PosServiceBll();
        T result = defaultValue;
        try
        {
            result = exec(bll);
        }
        catch (Exception ex)
        {
            var erromMessage = $"时间：{System.DateTime.Now:yyyy-MM-dd HH:mm:ss}\r\n 目标函数：{ex.TargetSite}\r\n 错误信息：{ex.Message}";
            SaveErrorLog(erromMessage);
        }
        return result;
    }
    [WebMethod]
    public bool TestConnection()
    {
        PosServiceBll posservice = new PosServiceBll();
        // There is no catch here, unlike ExecuteMethod, so a BLL failure reaches the web caller as
        // a SOAP fault.
        return posservice.TestConnection();
    }
    [WebMethod]
    public DateTime GetServerTime()
    {
        // The value is this server's local time, not UTC, so clients comparing it with their own
        // clock see the server's time zone.
        return DateTime.Now;
    }

    [WebMethod]
    public DataTable GetDicSerTime()
    {
        PosServiceBll posservice = new PosServiceBll();
        try
        {
            DataTable dt = posservice.GetDicSerTime();
            // The table is named because a DataTable returned from a web method cannot be
            // serialised without a TableName.
            dt.TableName = "GetDicSerTime";
            return dt;
        }
        catch (Exception er)
        {
            throw er;
        }
        finally
        {
            posservice = null;
        }
    }

    [WebMethod]
    public void UpdateBranchPrice()
    {
        PosServiceBll posservice = new PosServiceBll();
        try
        {
            //库存市价
            posservice.UpdateBranchPrice();
        }
        catch (Exception)
        {

        }
        finally
        {
            posservice = null;
        }
    }

    [WebMethod]
    public int GetFlowNoByMax(string branch_no, string pos_id)
    {
        int result = 0;
        PosServiceBll posservice = new PosServiceBll();
        try
        {
            // .Data unwraps the BLL's result object; failures are rethrown, so the initial 0 is
            // never returned in place of an error.
            result = posservice.GetFlowNoByMax(branch_no, pos_id).Data;
        }
        catch (Exception er)
        {
            throw er;
        }
        finally
        {
            posservice = null;
        }
        return result;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public bool UploadPosSetting(string branchNo, string posId, byte[] bytes, int setType)
    {
        try
        {
            // setType selects the target file: PosSettings writes eShop4POS.ini and
            // BalanceSettings writes eShop4Balance.ini under the site root; any other value leaves
            // path empty, the FileStream constructor throws, and the method returns false.
            string path = string.Empty;
            if (setType == Convert.ToInt32(PosSetType.PosSettings))
            {
                path = Server.MapPath("~/eShop4POS.ini");
            }
            else if (setType == Convert.ToInt32(PosSetType.BalanceSettings))
            {
                path = Server.MapPath("~/eShop4Balance.ini");
            }

            // FileMode.Create truncates an existing file, so the upload replaces the whole file
            // with exactly these bytes; a null bytes array throws and yields false.
            using (FileStream fs = new FileStream(path,
                FileMode.Create, System.IO.FileAccess.Write))
            {
                fs.Write(bytes, 0, bytes.Length);
                fs.Flush();
                return true;
            }

        }
        catch
        {
            return false;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public bool UploadPosSettings(string branchNo, string posId, byte[] bytes, int setType)
    {
        try
        {
            // Stores the bytes through the BLL for this branch and terminal instead of a shared
            // file; any exception becomes false.
            var posService = new PosServiceBll();
            posService.UploadPosSettings(branchNo, posId, bytes);
            return true;
        }
        catch
        {
            return false;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public bool UploadPosFuncKeys(DataTable dt, string branchNo)
    {
        PosServiceBll posservice = new PosServiceBll();
        // A null table is rejected up front; an empty table passes and ends with the branch's keys
        // deleted and none inserted.
        if (dt == null)
        {
            return false;
        }

        DataTable oldKeys = null;
        try
        {
            List<t_rm_function> funcKeys = new List<t_rm_function>();
            t_rm_function funcKey;
            // All rows are converted before anything is deleted, so a missing column such as
            // is_show throws while oldKeys is still null and the stored keys stay untouched.
            foreach (DataRow row in dt.Rows)
            {
                funcKey = new t_rm_function();

                funcKey.func_id = SIString.TryStr(row["func_id"]);
                funcKey.func_name = SIString.TryStr(row["func_name"]);
                funcKey.func_udname = SIString.TryStr(row["func_udname"]);
                funcKey.pos_key = SIString.TryStr(row["pos_key"]);
                funcKey.flag = SIString.TryStr(row["flag"]);
                funcKey.type = SIString.TryStr(row["type"]);
                funcKey.memo = SIString.TryStr(row["memo"]);
                // branch_no is forced to the branchNo argument, whatever the uploaded table holds.
                funcKey.branch_no = branchNo;
                funcKey.is_show = SIString.TryStr(row["is_show"]);


                funcKeys.Add(funcKey);
            }

            // The snapshot is taken before deletion so that a failure during the delete or the
            // inserts can be rolled back by RestoreFuncKeys; if this read itself throws, oldKeys
            // stays null and no restore runs.
            oldKeys = posservice.GetFuncKeys(branchNo);
            posservice.DelFuncKeys(branchNo);
            foreach (t_rm_function key in funcKeys)
            {
                posservice.IntoFuncKeys(key);
            }
            return true;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
            if (oldKeys != null)
            {
                // The restore only logs its own failures, and this method still returns false.
                RestoreFuncKeys(posservice, oldKeys, branchNo);
            }
            return false;
        }
    }

    /// <summary>
    /// Deletes the branch's current keys first, because they may include rows inserted before the
    /// failure, then re-inserts every snapshot row under branchNo; a failure partway leaves only
    /// the rows inserted so far and is only logged.
    /// </summary>
    private void RestoreFuncKeys(PosServiceBll posservice, DataTable oldKeys, string branchNo)
    {
        try
        {
            posservice.DelFuncKeys(branchNo);
            foreach (DataRow row in oldKeys.Rows)
            {
                t_rm_function funcKey = new t_rm_function();
                funcKey.func_id = SIString.TryStr(row["func_id"]);
                funcKey.func_name = SIString.TryStr(row["func_name"]);
                funcKey.func_udname = SIString.TryStr(row["func_udname"]);
                funcKey.pos_key = SIString.TryStr(row["pos_key"]);
                funcKey.flag = SIString.TryStr(row["flag"]);
                funcKey.type = SIString.TryStr(row["type"]);
                funcKey.memo = SIString.TryStr(row["memo"]);
                funcKey.branch_no = branchNo;
                funcKey.is_show = SIString.TryStr(row["is_show"]);
                posservice.IntoFuncKeys(funcKey);
            }
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public byte[] GetPosSettings(string branchNo, string posId)
    {
        // Starts as an empty array so that no table, no rows or any error all return zero bytes
        // rather than null.
        byte[] posSettingBytes = new byte[0];
        try
        {
            PosServiceBll posservice = new PosServiceBll();
            DataTable dt = posservice.GetPosSettings(branchNo, posId);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The settings blob is read by position from the third column of the first row; a
                // DBNull or non-binary value makes the cast throw, which is swallowed and yields
                // the empty array.
                posSettingBytes = (Byte[])dt.Rows[0][2];
            }
        }
        catch
        {
        }
        return posSettingBytes;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public DataTable GetPosInfoList(string posId, string strWhere)
    {
        PosServiceBll posservice = new PosServiceBll();
        // strWhere is passed to the BLL as given, and there is no catch, so BLL errors reach the
        // caller as faults.
        DataTable dt = posservice.GetPosInfoList(posId, strWhere);
        dt.TableName = "t_sys_pos_status";
        return dt;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public byte[] GetPosSetting(int setType)
    {
        byte[] posSettingBytes = new byte[0];
        try
        {
            string path = string.Empty;
            // Same set-type mapping as UploadPosSetting; an unknown type or a missing file ends in
            // the catch and returns an empty array.
            if (setType == Convert.ToInt32(PosSetType.PosSettings))
            {
                path = Server.MapPath("~/eShop4POS.ini");
            }
            else if (setType == Convert.ToInt32(PosSetType.BalanceSettings))
            {
                path = Server.MapPath("~/eShop4Balance.ini");
            }
            using (FileStream fs = new FileStream(path,
                FileMode.Open, System.IO.FileAccess.Read))
            {
                posSettingBytes = new byte[fs.Length];
                fs.Read(posSettingBytes, 0, posSettingBytes.Length);
            }
        }
        catch
        {
        }
        return posSettingBytes;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public bool UploadPosFuncKey(DataTable dt)
    {
        // This is the branch-free form of UploadPosFuncKeys: rows carry no branch_no, and the
        // BLL's parameterless GetFuncKeys and DelFuncKeys plus InFuncKeys are used.
        PosServiceBll posservice = new PosServiceBll();
        if (dt == null)
        {
            return false;
        }

        DataTable oldKeys = null;
        try
        {
            List<t_rm_function> funcKeys = new List<t_rm_function>();
            t_rm_function funcKey;
            foreach (DataRow row in dt.Rows)
            {
                funcKey = new t_rm_function();

                funcKey.func_id = SIString.TryStr(row["func_id"]);
                funcKey.func_name = SIString.TryStr(row["func_name"]);
                funcKey.func_udname = SIString.TryStr(row["func_udname"]);
                funcKey.pos_key = SIString.TryStr(row["pos_key"]);
                funcKey.flag = SIString.TryStr(row["flag"]);
                funcKey.type = SIString.TryStr(row["type"]);
                funcKey.memo = SIString.TryStr(row["memo"]);
                funcKey.is_show = SIString.TryStr(row["is_show"]);

                funcKeys.Add(funcKey);
            }

            oldKeys = posservice.GetFuncKeys();
            posservice.DelFuncKeys();
            foreach (t_rm_function key in funcKeys)
            {
                posservice.InFuncKeys(key);
            }
            return true;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
            if (oldKeys != null)
            {
                // The restore is given an empty branch number, so it runs through the
                // branch-taking DelFuncKeys and IntoFuncKeys overloads with that empty value.
                RestoreFuncKeys(posservice, oldKeys, string.Empty);
            }
            return false;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public DataTable GetPosFuncKey()
    {
        PosServiceBll posservice = new PosServiceBll();
        DataTable dt = posservice.GetFuncKeys();
        dt.TableName = "t_rm_function";
        return dt;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public DataTable GetPosFuncKeys(string branchNo)
    {
        PosServiceBll posservice = new PosServiceBll();
        DataTable dt = posservice.GetFuncKeys(branchNo);
        dt.TableName = "t_rm_function";
        return dt;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public bool UploadPosPluKeys(DataTable dt, string branchNo)
    {
        PosServiceBll posservice = new PosServiceBll();
        if (dt == null)
        {
            return false;
        }

        DataTable oldKeys = null;
        try
        {
            // Same convert, snapshot, delete, insert and restore sequence as UploadPosFuncKeys,
            // applied to PLU key rows; a missing item_no, item_name, plu_key or memo column throws
            // before any deletion.
            List<t_sys_plukey> pluKeys = new List<t_sys_plukey>();
            t_sys_plukey pluKey;
            foreach (DataRow row in dt.Rows)
            {
                pluKey = new t_sys_plukey();

                pluKey.item_no = SIString.TryStr(row["item_no"]);
                pluKey.item_name = SIString.TryStr(row["item_name"]);
                pluKey.plu_key = SIString.TryStr(row["plu_key"]);
                pluKey.memo = SIString.TryStr(row["memo"]);
                // branch_no is forced to the branchNo argument, whatever the uploaded table holds.
                pluKey.branch_no = branchNo;
                pluKeys.Add(pluKey);
            }

            oldKeys = posservice.GetPluKey(branchNo);
            posservice.DelPluKey(branchNo);
            foreach (t_sys_plukey key in pluKeys)
            {
                posservice.IntoPluKey(key);
            }
            return true;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
            if (oldKeys != null)
            {
                RestorePluKeys(posservice, oldKeys, branchNo);
            }
            return false;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public bool UploadPosPluKey(DataTable dt)
    {
        PosServiceBll posservice = new PosServiceBll();
        if (dt == null)
        {
            return false;
        }

        DataTable oldKeys = null;
        try
        {
            // This is the branch-free form, using the parameterless GetPluKey and DelPluKey plus
            // InPluKey; its restore runs with an empty branch number through the branch-taking
            // overloads.
            List<t_sys_plukey> pluKeys = new List<t_sys_plukey>();
            t_sys_plukey pluKey;
            foreach (DataRow row in dt.Rows)
            {
                pluKey = new t_sys_plukey();

                pluKey.item_no = SIString.TryStr(row["item_no"]);
                pluKey.item_name = SIString.TryStr(row["item_name"]);
                pluKey.plu_key = SIString.TryStr(row["plu_key"]);
                pluKey.memo = SIString.TryStr(row["memo"]);
                pluKeys.Add(pluKey);
            }

            oldKeys = posservice.GetPluKey();
            posservice.DelPluKey();
            foreach (t_sys_plukey key in pluKeys)
            {
                posservice.InPluKey(key);
            }
            return true;
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
            if (oldKeys != null)
            {
                RestorePluKeys(posservice, oldKeys, string.Empty);
            }
            return false;
        }
    }

    /// <summary>
    /// Mirrors RestoreFuncKeys for PLU keys: clear the branch, re-insert each snapshot row under
    /// branchNo, and only log a failure.
    /// </summary>
    private void RestorePluKeys(PosServiceBll posservice, DataTable oldKeys, string branchNo)
    {
        try
        {
            posservice.DelPluKey(branchNo);
            foreach (DataRow row in oldKeys.Rows)
            {
                t_sys_plukey pluKey = new t_sys_plukey();
                pluKey.item_no = SIString.TryStr(row["item_no"]);
                pluKey.item_name = SIString.TryStr(row["item_name"]);
                pluKey.plu_key = SIString.TryStr(row["plu_key"]);
                pluKey.memo = SIString.TryStr(row["memo"]);
                pluKey.branch_no = branchNo;
                posservice.IntoPluKey(pluKey);
            }
        }
        catch (Exception ex)
        {
            SaveErrorLog(ex.Message);
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public DataTable GetPosPluKeys(string branchNo)
    {
        PosServiceBll posservice = new PosServiceBll();
        DataTable dt = posservice.GetPluKey(branchNo);
        dt.TableName = "t_sys_plukey";
        return dt;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public DataTable GetPosPluKey()
    {
        PosServiceBll posservice = new PosServiceBll();
        DataTable dt = posservice.GetPluKey();
        dt.TableName = "t_sys_plukey";
        return dt;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public string GetMaxSaleflow(string branchNO, string PosID)
    {
        PosServiceBll posservice = new PosServiceBll();
        return posservice.GetMaxSaleflow(branchNO, PosID).Data;
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public DataSet GetBranchPosList()
    {
        PosServiceBll posservice = new PosServiceBll();
        try
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            DataTable dtBranch = new DataTable();
            // The terminal list drives the branch lookup. Each row's branch_no is single-quoted
            // and comma-joined, so branches 01, 01 and 02 give '01','01','02', and repeated
            // branches stay in the list.
            dt = posservice.GetPosList();
            if (dt != null && dt.Rows.Count > 0)
            {
                string branch = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    object objBrNo = dt.Rows[i]["branch_no"];
                    branch += string.Format("'{0}',", objBrNo);
                }
                // TrimEnd drops the trailing comma that the loop leaves after the last entry.
                branch = branch.TrimEnd(',');
                dtBranch = posservice.GetBranchList(branch);
            }
            else
            {
                // With no terminals, GetBranchList receives null, the same argument that the
                // GetBranchList web method passes.
                dtBranch = posservice.GetBranchList(null);
            }
            dtBranch.TableName = "GetBranchList";
            dt.TableName = "GetPosList";
            // The returned DataSet holds GetPosList as its first table and GetBranchList as its
            // second.
            ds.Tables.Add(dt);
            ds.Tables.Add(dtBranch);
            return ds;
        }
        catch (Exception er)
        {
            throw er;
        }
        finally
        {
            posservice = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public DataTable GetPosList()
    {
        PosServiceBll posservice = new PosServiceBll();
        try
        {
            DataTable dt = posservice.GetPosList();
            dt.TableName = "GetPosList";
            return dt;
        }
        catch (Exception er)
        {
            throw er;
        }
        finally
        {
            posservice = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public DataTable GetBranchList()
    {
        PosServiceBll posservice = new PosServiceBll();
        try
        {
            DataTable dt = posservice.GetBranchList(null);
            dt.TableName = "GetBranchList";
            return dt;
        }
        catch (Exception er)
        {
            throw er;
        }
        finally
        {
            posservice = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public DataTable GetMacAddr(string branchNo, string posId, string macAddr)
    {
        PosServiceBll posservice = new PosServiceBll();
        try
        {
            DataTable dt = posservice.GetMacAddr(branchNo, posId, macAddr);
            // A null result from the BLL becomes an empty named table, so the caller still gets a
            // serialisable DataTable.
            if (dt == null) dt = new DataTable();
            dt.TableName = "GetMacAddr";
            return dt;
        }
        catch (Exception er)
        {
            throw er;
        }
        finally
        {
            posservice = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public string GetOtherPosMac(string posId, string posMac)
    {
        PosServiceBll posservice = new PosServiceBll();
        try
        {
            string retmsg = posservice.GetOtherPosMac(posId, posMac);
            return retmsg;

        }
        catch (Exception er)
        {
            throw er;
        }
        finally
        {
            posservice = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public bool UpdatePosMac(string branchNo, string posId, string posMac, string posHostIp, string posHostName)
    {
        PosServiceBll posservice = new PosServiceBll();
        try
        {
            // MAC strings shorter than 12 characters are rejected with an exception naming the
            // terminal; longer strings are passed through whole, and a null posMac throws and is
            // rethrown.
            if (posMac.Length < 12)
            {
                throw new Exception("POS机[" + posId + "]，MAC地址有误，请检查！");
            }
            string macAddr = posMac;
            bool retbool = posservice.UpdatePosMac(branchNo, posId, macAddr, posHostIp, posHostName, null).Data;
            return retbool;
        }
        catch (Exception er)
        {
            throw er;
        }
        finally
        {
            posservice = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public long CheckPosInfo(string branchNo, string posId, string posMac, ref string retMsg)
    {
        PosServiceBll posservice = new PosServiceBll();
        try
        {
            // posMac must be at least 44 characters; shorter input sets retMsg and returns 0
            // without calling the BLL.
            if (posMac.Length < 44)
            {
                retMsg = "POS机[" + posId + "]，MAC地址有误，请检查！";
                return 0;
            }
            // Only the text from index 32 onward is checked: for a 44-character input that is the
            // last 12 characters, while a 50-character input passes 18 characters.
            string macAddr = posMac.Substring(32);

            return posservice.CheckPosInfo(branchNo, posId, macAddr, string.Empty, ref retMsg).Data;
        }
        catch (Exception er)
        {
            throw er;
        }
        finally
        {
            posservice = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public string GetPosVersion(string fileName)
    {
        return GetPosVersionByFramework(fileName, false);
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public string GetPosVersionByFramework(string fileName, bool isFramework4)
    {
        string posVesion = "";
        try
        {
            // isFramework4 switches to the sibling folder whose name ends in 4.0, for example
            // POSUpdate4.0 instead of POSUpdate.
            string posupatePath = Server.MapPath("~/POS/POSUpdate") + (isFramework4 ? "4.0" : "");

            string fileUrl = posupatePath + "\\" + fileName;
            // fileName comes from the caller, so the combined path must resolve inside the update
            // folder; a name such as ..\web.config resolves outside it and is refused, which
            // leaves the default version.
            if (IsInsideFolder(posupatePath, fileUrl) && System.IO.File.Exists(fileUrl))
            {
                System.Diagnostics.FileVersionInfo fileVI = System.Diagnostics.FileVersionInfo.GetVersionInfo(fileUrl);
                // The version string is taken from the file's Comments field, not from its file or
                // product version.
                posVesion = fileVI.Comments;
            }
            if (string.IsNullOrEmpty(posVesion))
            {
                // Missing files, files outside the folder and files with empty Comments all report
                // 19000101.
                posVesion = "19000101";
            }
        }
        catch (Exception er)
        {
            posVesion = "19000101";
            throw er;
        }

        return SIString.TryStr(posVesion);
    }

    private static bool IsInsideFolder(string baseFolder, string path)
    {
        try
        {
            // The base is normalised and given exactly one trailing separator before the prefix
            // test, so a sibling such as POSUpdate4.0 does not count as inside POSUpdate, and the
            // folder path itself does not count either.
            string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The prefix test ignores case, in line with Windows path matching.
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        catch
        {
            // A path that GetFullPath cannot resolve is treated as outside.
            return false;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public bool GetPosUpgradeSet(string branch_no)
    {
        // This call goes through ExecuteMethod, so a BLL failure is logged and reported as false
        // rather than as a fault.
        return ExecuteMethod((bll) => { return bll.GetPosUpgradeSet(branch_no); });
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public long CheckPosInfoByEvmetorWeb(string branchNo, string posId, string posMac, ref string retMsg)
    {
        PosServiceBll posservice = new PosServiceBll();
        try
        {
            // Unlike CheckPosInfo, posMac is passed whole, with no length check and no substring.
            return posservice.CheckPosInfo(branchNo, posId, posMac, string.Empty, ref retMsg).Data;
        }
        catch (Exception er)
        {
            throw er;
        }
        finally
        {
            posservice = null;
        }
    }

    [WebMethod]
    [Trace(TraceLevel = TraceLevel.Sys)]
    public bool UpdatePosMacByEvmetorWeb(string branchNo, string posId, string posMac)
    {
        PosServiceBll posservice = new PosServiceBll();
        try
        {
            // There is no 12-character check here, and host IP and host name are passed as null.
            return posservice.UpdatePosMac(branchNo, posId, posMac, null, null, null).Data;
        }
        catch (Exception er)
        {
            throw er;
        }
        finally
        {
            posservice = null;
        }
    }
}
