/*
 * Defines the license-service message shapes: numeric request ids, the LicenseRequest body, the
 * Request and Response envelopes, encrypted content with its signature, a row of the online list,
 * and the exception whose message is shown to users. LockOper.Send wraps an encrypted
 * LicenseRequest in Request<Default>. The service answers with Response<DataContent>, whose
 * Content decrypts to a Response<string>.
 */
using System;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 许可服务请求号
    /// </summary>
    public static class LicenseRequestId
    {
        /// <summary>
        /// These values must match the service's numbering; LockOper.V1 keeps ids 1 and 2
        /// privately.
        /// </summary>
        public const int iRequestLogout = 3;
        public const int iRequestPrint = 5;
        public const int iRequestForciblyOut = 6;
        public const int iRequestRegistered = 7;
        public const int iRequestDelay = 8;
        public const int iRequestWebDataEncrypt = 12;
        public const int iRequestLoginV2 = 21;
        public const int iRequestOnLineV2 = 22;
        public const int iRequestGrantInfoV2 = 23;
        public const int iRequestCheckFunValueV2 = 24;
        public const int iRequestCheckFaceRecognitionV2 = 25;
        public const int iRequestCheckKZMemberV2 = 26;
    }

    /// <summary>
    /// 许可服务请求（序列化为JSON后AES加密，放入Request&lt;Default&gt;.Data.Content发送）
    /// </summary>
    public class LicenseRequest
    {
        public int RequId { get; set; }
        public int ProductId { get; set; }
        /// <summary>
        /// BranchNo, OperId and SysGuid also form part of the text the reply signature is checked
        /// against, so they must stay exactly as sent.
        /// </summary>
        public string BranchNo { get; set; }
        public string OperId { get; set; }
        /// <summary>数据库校验串（系统参数WEBXKFWDBID）</summary>
        public string DbCheck { get; set; }
        public string DbHost { get; set; }
        public string DbName { get; set; }
        /// <summary>
        /// 0 asks for parsed login data; 1 makes LockOper return the encrypted content and
        /// signature unparsed.
        /// </summary>
        public int Flag { get; set; }
        /// <summary>机器码</summary>
        public string SysGuid { get; set; }
        public string OneKey { get; set; }
        /// <summary>
        /// Per-request payload, such as the wrapped version for login, the registration code for
        /// KZ, or the tab-separated filter for the online list.
        /// </summary>
        public string Data { get; set; }
    }

    /// <summary>
    /// 许可服务请求外层
    /// </summary>
    public class Request<T>
    {
        /// <summary>
        /// Send always sets this to 1.0.0.
        /// </summary>
        public string Version { get; set; }
        public T Data { get; set; }
    }

    /// <summary>
    /// 许可服务应答外层
    /// </summary>
    public class Response<T>
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// Null in a Response&lt;DataContent&gt; means the service refused the request, and Send
        /// then throws with Message.
        /// </summary>
        public T Data { get; set; }
    }

    /// <summary>
    /// 加密内容
    /// </summary>
    public class Default
    {
        public string Content { get; set; }
    }

    /// <summary>
    /// 加密内容及其签名
    /// </summary>
    public class DataContent : Default
    {
        public string Sign { get; set; }
    }

    /// <summary>
    /// 在线用户（许可服务在线列表的一行）
    /// </summary>
    public class OnlineUser
    {
        /// <summary>
        /// Every field is a display string already formatted by OnlineListSoftV2, such as 是 or ---.
        /// </summary>
        public string row_number { get; set; }
        public string branch_no { get; set; }
        public string oper_id { get; set; }
        public string web_online { get; set; }
        public string pos_online { get; set; }
        public string web_time { get; set; }
        public string pos_time { get; set; }
        public string guid { get; set; }
        public string kz_online { get; set; }
    }

    /// <summary>
    /// 许可服务处理异常（消息直接显示给用户）
    /// </summary>
    [Serializable]
    public class LicHelperException : Exception
    {
        public LicHelperException(string message) : base(message) { }
        public LicHelperException(string message, Exception inner) : base(message, inner) { }
    }
}
