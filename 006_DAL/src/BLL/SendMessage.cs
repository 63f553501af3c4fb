/*
 * Sends one SMS through an HTTP gateway whose address and credentials are read from the
 * MessageAgent section of App.cfg when the object is built. SendMessageByJxt checks its inputs,
 * posts a JSON body via SmartHttp.Post and reads the JSON reply, reporting the outcome through its
 * return value and the message out parameter rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using WxMessageSend;
using WxMessageSend.Comm;

namespace BLL
{
    /// <summary>
    /// 短信发送：把短信交给短信网关（HTTP 接口）
    /// <para>网关地址和账号取 App.cfg 的 MessageAgent 分组（messageSend 地址、userId、userPwd、linkID）。
    /// 请求：POST 网关地址，JSON {"userId","userPwd","linkID","mobile","content"}；
    /// 应答：JSON {"code":"0","message":"..."}，code 为 0 表示网关已接收，其它值的 message 是失败原因。</para>
    /// </summary>
    public class SendMessage
    {
        private readonly Model.MessageAgent _agent;

        public SendMessage()
        {
            // Settings are read once per instance, so configuration changes apply only to
            // SendMessage objects created afterwards.
            SIXmlEditor cfg = SIXmlEditor.App;
            _agent = new Model.MessageAgent
            {
                messageSend = cfg.GetKey("MessageAgent", "messageSend"),
                userId = cfg.GetKey("MessageAgent", "userId"),
                userPwd = cfg.GetKey("MessageAgent", "userPwd"),
                userEnd = cfg.GetKey("MessageAgent", "userEnd"),
                linkRef = cfg.GetKey("MessageAgent", "linkRef"),
                linkID = cfg.GetKey("MessageAgent", "linkID")
            };
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="content">短信内容</param>
        /// <param name="mobile">手机号</param>
        /// <param name="message">失败原因（成功时为网关返回的信息）</param>
        /// <returns>网关已接收返回 true</returns>
        public bool SendMessageByJxt(string content, string mobile, out string message)
        {
            // Checks run in this order and stop at the first failure; content is only tested for
            // null or empty, so whitespace-only text still goes to the gateway.
            if (string.IsNullOrWhiteSpace(_agent.messageSend))
            {
                message = "未设置短信网关地址（App.cfg MessageAgent/messageSend）";
                return false;
            }
            if (string.IsNullOrWhiteSpace(mobile))
            {
                message = "手机号为空";
                return false;
            }
            if (string.IsNullOrEmpty(content))
            {
                message = "短信内容为空";
                return false;
            }

            JavaScriptSerializer jss = new JavaScriptSerializer();
            Dictionary<string, object> request = new Dictionary<string, object>();
            // Missing credentials are sent as empty strings, so the request always carries all
            // five keys.
            request.Add("userId", _agent.userId ?? string.Empty);
            request.Add("userPwd", _agent.userPwd ?? string.Empty);
            request.Add("linkID", _agent.linkID ?? string.Empty);
            request.Add("mobile", mobile.Trim());
            request.Add("content", content);

            string reply = SmartHttp.Post(_agent.messageSend, jss.Serialize(request));
            if (reply == null)
            {
                message = "短信网关无应答：" + _agent.messageSend;
                return false;
            }

            try
            {
                // A reply that is not a JSON object, including the literal null, makes this call
                // or the lookups below throw, and the catch turns that into a parse-failure
                // message containing the raw reply.
                Dictionary<string, object> result = jss.Deserialize<Dictionary<string, object>>(reply);
                object code;
                object text;
                result.TryGetValue("code", out code);
                result.TryGetValue("message", out text);
                message = text == null ? string.Empty : text.ToString();
                // The code is compared as text, so both the string "0" and a JSON number 0 count
                // as accepted; on success message keeps whatever text the gateway returned.
                if (code != null && code.ToString() == "0")
                {
                    return true;
                }
                if (string.IsNullOrEmpty(message))
                {
                    // When the gateway gives no message, the raw reply is returned instead so the
                    // caller still sees why it failed.
                    message = "短信网关返回：" + reply;
                }
                return false;
            }
            catch (Exception ex)
            {
                message = "短信网关应答无法解析：" + reply + " " + ex.Message;
                return false;
            }
        }
    }
}
