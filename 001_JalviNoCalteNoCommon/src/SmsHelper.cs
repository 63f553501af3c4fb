/*
 * Sends a verification code by SMS. It reads the gateway URL from the messageSend app setting,
 * POSTs a JSON body and parses the JSON reply. The return string is the result: an empty string
 * means the gateway accepted the message, and any other text gives the reason it was not sent.
 */
using System;
using System.Configuration;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 短信发送：POST 短信网关（设置messageSend），JSON {"userId","userPwd","linkID","mobile","content"}，网关回 {"code","message"}，code为0表示已受理
    /// </summary>
    public class SmsHelper
    {
        /// <summary>向手机号发送验证码；成功时为空，否则为失败原因</summary>
        public string SendMessage(string linkId, string userId, string userPwd, string mobile, string code)
        {
            string url = ConfigurationManager.AppSettings["messageSend"];
            if (string.IsNullOrEmpty(url))
            {
                return "没有设置短信网关地址！";
            }
            string body = JsonConvert.SerializeObject(new { userId, userPwd, linkID = linkId, mobile, content = "您的验证码是" + code });
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                    JObject reply = JObject.Parse(client.UploadString(url, body));
                    // Only a code of "0" counts as accepted. Otherwise the gateway's message is
                    // returned, which is null when the reply has no message field.
                    return (string)reply["code"] == "0" ? string.Empty : (string)reply["message"];
                }
            }
            catch (Exception ex)
            {
                // Network, HTTP and JSON parse errors are returned as text instead of being
                // thrown.
                return "短信发送失败：" + ex.Message;
            }
        }
    }
}
