/*
 * Every V2 call follows the same chain. NewRequest fills product, branch, operator and database
 * fields, and the caller adds its payload. Send encrypts and posts the request and rejects
 * refusals, RequestChecked verifies the signature, and the content is decrypted and, for tab data,
 * passed through SplitChecked. Login stores the dynamic key the service returns in
 * LicenseHelperV2Common, and online refresh decrypts its reply with that key or one passed in, so
 * a key from an earlier login must be available for refresh to report online.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 后台（Web）的许可服务V2客户端：登录、在线刷新、授权信息。
    /// 请求经LicenseRequest序列化、AES加密后POST到许可服务（LicenseHelperV2Common.DB_HOST:15150），
    /// 应答先按分店、操作员、机器码验签，再解密。返回0表示调用完成（结果看result.Code），其它为失败（原因在msg）。
    /// </summary>
    public static partial class LockOper
    {
        /// <summary>产品号</summary>
        public const int ProductId = 59;

        /// <summary>
        /// 许可服务公钥（Base64密钥体）
        /// </summary>
        private const string PubKeyBody =
            "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDfQAa/oZekBwCjjUMtx8EP/Xrx" +
            "17EV5hfc4MooWa7v+TFGf12qhAJxA+CAZ9eHXXqpUSHdiveB2o+mBm3LI1sVPVBN" +
            "R7rXs5eBbtUwORg+c4mpLh6CsQ0c9c33I7kp+5g7PxbzbyrhWbyDn82WY4Uhc+8R" +
            "vj8ph7DJl7FJQz5MHQIDAQAB";

        /// <summary>
        /// 报文AES密钥（与PosService.LicenseInit相同）
        /// </summary>
        private const string AesKey = "<LICENSE_AES_KEY>";

        /// <summary>
        /// 报文AES向量（与PosService.LicenseInit相同）
        /// </summary>
        private const string AesIv = "<LICENSE_AES_IV>";

        /// <summary>
        /// 许可服务地址
        /// </summary>
        public static string Url
        {
            // With neither LicenseHost nor LicensePort set, this points at port 15150 on the local
            // machine under path /check/lsv3. Host and port are reread each time the property is
            // used.
            get { return "http://" + LicenseHelperV2Common.DB_HOST + ":" + LicenseHelperV2Common.DB_PORT + "/check/lsv3"; }
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="sysGuid">机器码</param>
        /// <param name="operId">操作员编号</param>
        /// <param name="branchNo">分店编号</param>
        /// <param name="flag">0-登录；1-返回加密内容</param>
        /// <param name="tradeV">应用标志</param>
        /// <param name="data">数据库校验串（系统参数WEBXKFWDBID）</param>
        /// <param name="result">服务结果</param>
        /// <param name="msg">失败原因</param>
        public static int LoginSoftV2(string sysGuid, string operId, string branchNo, int flag, string tradeV, string data,
            out LockOperResult<LockLoginResultData> result, out string msg)
        {
            // msg and result are assigned before try, so every return path, the catch included,
            // hands back a result that starts at the Exception code.
            msg = string.Empty;
            result = new LockOperResult<LockLoginResultData>
            {
                Code = LockOperResultCode.Exception,
                Message = string.Empty,
                Data = new LockLoginResultData { Content = string.Empty, Sign = string.Empty }
            };
            try
            {
                LicenseRequest dataReq = NewRequest(LicenseRequestId.iRequestLoginV2, sysGuid, operId, branchNo, flag);
                dataReq.DbCheck = data;
                // The database version is wrapped in markers, so a version text V is sent as
                // [*]V[*].
                dataReq.Data = "[*]" + LicenseHelperV2Common.Db_V + "[*]";
                // A null return means the signature did not verify, and here it becomes a failure.
                // Refresh and grant info instead return 0 with the Exception code.
                DataContent content = RequestChecked(dataReq);
                if (content == null)
                {
                    throw new LicHelperException("许可服务返回的信息验签失败！");
                }
                Response<string> jsonrs = JsonConvert.DeserializeObject<Response<string>>(SignatureTool.AESDecrypt(content.Content, "GB2312", AesKey, AesIv));
                if (jsonrs == null)
                {
                    throw new LicHelperException("许可服务返回的信息异常！");
                }
                result.Code = (LockOperResultCode)jsonrs.Code;
                result.Message = jsonrs.Message ?? string.Empty;
                result.Version = jsonrs.Version;
                // A non-zero service code still counts as a completed call. The method returns 0,
                // and the caller reads result.Code and result.Message.
                if (jsonrs.Code != 0)
                {
                    return 0;
                }
                // flag 1 returns the still-encrypted content and signature unparsed, skipping the
                // time and identity checks.
                if (flag == 1)
                {
                    result.Data.Content = content.Content;
                    result.Data.Sign = content.Sign;
                    return 0;
                }
                // 0时间 1分店 2操作员 3产品 4动态密钥 5状态 6类型 7锁号 8序列号 9系统日期 10控制标识 11注册数 12分店注册数 13客户
                string[] rd = SplitChecked(jsonrs.Data, dataReq, "服务返回的登录数据超时无效", "服务返回的登录数据异常");
                // SplitChecked has already checked fields 0 to 3. Reading up to index 13 means a
                // reply with fewer than 14 fields throws, and the method returns -1.
                result.Data.DynamicKey = rd[4];
                // IntParse maps non-numeric state or type text to 0 before the enum cast.
                result.Data.State = (LockState)IntParse(rd[5]);
                result.Data.Type = (LockType)IntParse(rd[6]);
                result.Data.LockNo = rd[7];
                result.Data.SerialNo = rd[8];
                result.Data.SysNewDate = rd[9];
                result.Data.ControlIdentification = rd[10];
                result.Data.RegNum = rd[11];
                result.Data.BranchRegNum = rd[12];
                result.Data.Customer = rd[13];
                // The key is updated only when the service sent a non-empty key that differs from
                // the current one. The in-process copy is set before it is saved, so if saving
                // throws, the method returns -1 with the new key already in memory.
                if (!string.IsNullOrEmpty(result.Data.DynamicKey) && !result.Data.DynamicKey.Equals(LicenseHelperV2Common.DynamicKey))
                {
                    LicenseHelperV2Common.DynamicKey = result.Data.DynamicKey;
                    LicenseHelperV2Common.DbDynamicKey(result.Data.DynamicKey);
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
        /// 在线状态刷新：应答用动态密钥解密，解不开时视为不在线
        /// </summary>
        public static int OnlineRefreshSoftV2(string sysGuid, string operId, string branchNo, int flag, string tradeV, string dynamicKey, string data,
            out LockOperResult<LockLoginResultData> result, out string msg)
        {
            msg = string.Empty;
            result = new LockOperResult<LockLoginResultData>
            {
                Code = LockOperResultCode.Exception,
                Message = string.Empty,
                Data = new LockLoginResultData { IsOnline = false, Content = string.Empty, Sign = string.Empty }
            };
            try
            {
                LicenseRequest dataReq = NewRequest(LicenseRequestId.iRequestOnLineV2, sysGuid, operId, branchNo, flag);
                dataReq.Data = data;
                DataContent content = RequestChecked(dataReq);
                // An unverifiable reply is not an error here. The method returns 0 with the
                // Exception code and IsOnline false.
                if (content == null)
                {
                    return 0;
                }
                // The stored key is used only for flag 0; with flag 1, dynamicKey is passed to the
                // decryptor as given.
                if (string.IsNullOrEmpty(dynamicKey) && flag == 0)
                {
                    dynamicKey = LicenseHelperV2Common.DynamicKey;
                }
                Response<string> jsonrs = null;
                try
                {
                    // This reply is decrypted with the dynamic key rather than the message key,
                    // but it still uses the message IV.
                    string jsons = SignatureTool.AESDecrypt(content.Content, "GB2312", dynamicKey, AesIv);
                    // Decrypted text that does not contain both of the quoted names Code and Data
                    // is not parsed, which leaves jsonrs null.
                    if (jsons.IndexOf("\"Code\"") >= 0 && jsons.IndexOf("\"Data\"") >= 0)
                    {
                        jsonrs = JsonConvert.DeserializeObject<Response<string>>(jsons);
                    }
                }
                catch (Exception)
                {
                    // 密钥不符时解不开，按不在线处理
                }
                // A wrong key therefore ends as a completed call that reports offline, not as a
                // failure.
                if (jsonrs == null)
                {
                    return 0;
                }
                result.Code = (LockOperResultCode)jsonrs.Code;
                result.Message = jsonrs.Message ?? string.Empty;
                result.Version = jsonrs.Version;
                if (jsonrs.Code != 0)
                {
                    return 0;
                }
                if (flag == 1)
                {
                    result.Data.Content = content.Content;
                    result.Data.Sign = content.Sign;
                    return 0;
                }
                // Passing null suppresses the mismatch exception, and the same comparison below
                // decides IsOnline instead. A reply with fewer than five fields throws, and the
                // method returns -1.
                string[] rd = SplitChecked(jsonrs.Data, dataReq, "服务返回的在线状态数据超时无效", null);
                // Online requires the reply to echo the trimmed branch and operator
                // (case-insensitive), product id 59 and a literal Y in field 4; any difference
                // gives false with code 0.
                result.Data.IsOnline = rd[1].Equals(dataReq.BranchNo.Trim(), StringComparison.CurrentCultureIgnoreCase)
                    && rd[2].Equals(dataReq.OperId.Trim(), StringComparison.CurrentCultureIgnoreCase)
                    && IntParse(rd[3]) == dataReq.ProductId
                    && rd[4].Equals("Y");
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 授权信息（锁号、客户、区域、注册日期等）
        /// </summary>
        public static int GrantInfoSoftV2(string operId, string branchNo, string tradeV, ref LockOperResult<LockGrantResultData> result, ref string msg)
        {
            try
            {
                result = new LockOperResult<LockGrantResultData> { Code = LockOperResultCode.Exception, Data = new LockGrantResultData(), Message = string.Empty };
                LicenseRequest dataReq = NewRequest(LicenseRequestId.iRequestGrantInfoV2, string.Empty, operId, branchNo, 0);
                dataReq.Data = string.Empty;
                DataContent content = RequestChecked(dataReq);
                if (content == null)
                {
                    return 0;
                }
                // The reply is decrypted with the message key. A reply that deserializes to null
                // reaches the catch, and the method returns -1.
                Response<string> respStr = JsonConvert.DeserializeObject<Response<string>>(SignatureTool.AESDecrypt(content.Content, "GB2312", AesKey, AesIv));
                result.Code = (LockOperResultCode)respStr.Code;
                result.Message = respStr.Message;
                // 0锁号 1序列号 2状态 3客户端数 4客户 5区域 6注册日期 7购买日期 8代理商 9分店数 10锁类型
                string[] lines = Regex.Split(respStr.Data ?? string.Empty, "\r\n", RegexOptions.IgnoreCase);
                // Lines are separated by CR LF. With fewer than 11 lines the method still returns
                // 0, and Data keeps its defaults.
                if (lines.Length >= 11)
                {
                    result.Data.LockNo = lines[0];
                    result.Data.SerialNo = lines[1];
                    // Any state text other than 注册 counts as trial, and only the exact text 演示锁
                    // marks a demo lock; non-numeric counts become 0 through IntParse.
                    result.Data.State = lines[2].Equals("注册") ? LockState.Registered : LockState.Trial;
                    result.Data.ClientNumber = IntParse(lines[3]);
                    result.Data.Customer = lines[4];
                    result.Data.Area = lines[5];
                    result.Data.RegisterDate = lines[6];
                    result.Data.PurchaseDate = lines[7];
                    result.Data.Agent = lines[8];
                    result.Data.BranchNumber = IntParse(lines[9]);
                    result.Data.IsDemo = lines[10].Equals("演示锁");
                }
                return 0;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            // Reached only from the catch, because the try block always returns 0.
            return -1;
        }

        /// <summary>
        /// 建立请求：产品、分店、操作员、本库地址与库名
        /// </summary>
        public static LicenseRequest NewRequest(int requId, string sysGuid, string operId, string branchNo, int flag)
        {
            // Null ids become empty strings but are not trimmed, so the signature text uses them
            // as passed. DbHost and DbName are read from the connection string on each call, while
            // DbCheck and Data stay null for the caller to fill.
            return new LicenseRequest
            {
                RequId = requId,
                ProductId = ProductId,
                BranchNo = branchNo ?? string.Empty,
                OperId = operId ?? string.Empty,
                DbHost = LicenseHelperV2Common.DB_ADDR,
                DbName = LicenseHelperV2Common.DB_NAME,
                Flag = flag,
                SysGuid = sysGuid ?? string.Empty,
                OneKey = string.Empty
            };
        }

        /// <summary>
        /// 发送请求（AES加密的JSON）；服务拒绝（无Data）时抛出LicHelperException，带服务的消息
        /// </summary>
        private static Response<DataContent> Send(LicenseRequest dataReq)
        {
            Response<DataContent> resp;
            try
            {
                // The request JSON is encrypted as GB2312 text with the fixed message key and IV,
                // then wrapped in an envelope whose Version is 1.0.0.
                string enJson = SignatureTool.AESEncrypt(JsonConvert.SerializeObject(dataReq), "GB2312", AesKey, AesIv);
                string body = JsonConvert.SerializeObject(new Request<Default> { Version = "1.0.0", Data = new Default { Content = enJson } });
                resp = JsonConvert.DeserializeObject<Response<DataContent>>(LicenseHelperV2Common.Post(Url, body));
            }
            catch (Exception ex)
            {
                // Network, timeout and JSON errors all surface under this one message, with the
                // cause kept as InnerException.
                throw new LicHelperException("请求许可服务异常", ex);
            }
            // An empty reply body deserializes to null and is reported the same way.
            if (resp == null)
            {
                throw new LicHelperException("请求许可服务异常");
            }
            if (resp.Data == null)
            {
                // 服务拒绝时只有Code和Message
                throw new LicHelperException(string.IsNullOrEmpty(resp.Message) ? "许可服务拒绝了请求" : resp.Message);
            }
            return resp;
        }

        /// <summary>
        /// 发送请求；应答的内容按“内容\n分店\n操作员\n机器码”验签，验签不过返回null
        /// </summary>
        public static DataContent RequestChecked(LicenseRequest dataReq)
        {
            Response<DataContent> resp = Send(dataReq);
            // Content, branch, operator and machine code are joined with newlines exactly as the
            // request holds them. For content X, branch 0001, operator 1001 and an empty machine
            // code, the text is X, 0001 and 1001 on separate lines plus an empty last line.
            string inString = resp.Data.Content + "\n" + dataReq.BranchNo + "\n" + dataReq.OperId + "\n" + dataReq.SysGuid;
            // The signature is checked through SignatureTool against PubKeyBody with SHA1. A
            // mismatch returns null instead of throwing, and each caller decides what that means.
            return SignatureTool.RSACheckContent(inString, resp.Data.Sign, PubKeyBody, "GB2312", "SHA1", false) ? resp.Data : null;
        }

        /// <summary>
        /// 拆分解密后的Tab数据：服务端时间须在本地时间前后45分钟内，分店、操作员、产品须与请求一致（mismatchMessage为null时不查）
        /// </summary>
        private static string[] SplitChecked(string data, LicenseRequest dataReq, string timeoutMessage, string mismatchMessage)
        {
            string[] rd = (data ?? string.Empty).Split('\t');
            // Field 0 must match yyyy-MM-dd HH:mm:ss exactly, or ParseExact throws
            // FormatException, which callers report as -1.
            DateTime cd = DateTime.ParseExact(rd[0], "yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture);
            // The window is symmetric: a server time of 10:00:00 passes at local 10:45 but fails
            // at 10:46, and the same holds 45 minutes the other way.
            if (Math.Abs((DateTime.Now - cd).TotalMinutes) > 45)
            {
                throw new LicHelperException(timeoutMessage);
            }
            // Branch and operator compare case-insensitively against trimmed request values, so a
            // request branch of " 0001 " matches 0001; the product field must parse to 59.
            if (mismatchMessage != null
                && (!rd[1].Equals(dataReq.BranchNo.Trim(), StringComparison.CurrentCultureIgnoreCase)
                    || !rd[2].Equals(dataReq.OperId.Trim(), StringComparison.CurrentCultureIgnoreCase)
                    || IntParse(rd[3]) != dataReq.ProductId))
            {
                throw new LicHelperException(mismatchMessage);
            }
            return rd;
        }

        private static int IntParse(string str)
        {
            int ret;
            // The TryParse result is ignored, so empty or non-numeric text and values outside the
            // int range all give 0.
            int.TryParse(str, out ret);
            return ret;
        }
    }
}
