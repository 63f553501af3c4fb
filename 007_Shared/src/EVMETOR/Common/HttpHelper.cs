/*
 * Sends a JSON body with an HTTP POST and returns the response text. WebHelper.Post is the same
 * call with a fixed 30-second timeout.
 */
using System.IO;
using System.Net;
using System.Text;

namespace EVMETOR.Common
{
    /// <summary>
    /// HTTP请求（网店等接口）
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// POST一段JSON，返回应答正文（UTF-8）；timeout为毫秒
        /// </summary>
        public static string PostJson(string url, string json, int timeout)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            request.Timeout = timeout;
            // A null body is sent as empty. ContentLength has to be set before GetRequestStream is
            // called.
            byte[] data = Encoding.UTF8.GetBytes(json ?? string.Empty);
            request.ContentLength = data.Length;
            using (Stream s = request.GetRequestStream())
            {
                s.Write(data, 0, data.Length);
            }
            // GetResponse throws WebException on error statuses and timeouts, so callers get an
            // exception rather than an error body. The body is read as UTF-8 whatever charset the
            // server declares.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }

    /// <summary>
    /// HTTP请求（APP推送等接口）
    /// </summary>
    public static class WebHelper
    {
        /// <summary>
        /// POST一段JSON（30秒超时），返回应答正文
        /// </summary>
        public static string Post(string url, string json)
        {
            return HttpHelper.PostJson(url, json, 30000);
        }
    }
}
