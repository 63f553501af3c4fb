/*
 * Wraps HttpWebRequest in static helpers for probing a URL and for posting JSON. CheckUrlVisit
 * reduces a plain request to a yes or no on HTTP 200. Post sends an optional UTF-8 body and
 * returns the response text, turning any failure into null. The calls share no state.
 */
using System.IO;
using System.Net;
using System.Text;

namespace WxMessageSend.Comm
{
    public class SmartHttp
    {
        /// <summary>
        /// GetResponse throws WebException for 4xx and 5xx statuses, so those reach the catch; a
        /// 2xx status other than 200 falls through to the final false. Exceptions of other types,
        /// such as from a malformed url, reach the caller.
        /// </summary>
        public static bool CheckUrlVisit(string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                var response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    response.Close();
                    return true;
                }
            }
            catch (WebException)
            {
                return false;
            }
            return false;
        }
        public static string Post(string url, string data = null)
        {
            try
            {
                var http = (HttpWebRequest)WebRequest.Create(url);
                http.Method = "POST";
                http.ContentType = "application/json";
                http.Timeout = 10000;
                http.Headers.Set("Pragma", "no-cache");

                if (!string.IsNullOrWhiteSpace(data))
                {
                    // ContentLength must be the byte count, not data.Length: for example "é" is
                    // one char but two UTF-8 bytes.
                    byte[] reqBytes = Encoding.UTF8.GetBytes(data);
                    http.ContentLength = reqBytes.Length;
                    using (var request = http.GetRequestStream())
                    {
                        request.Write(reqBytes, 0, reqBytes.Length);
                    }
                }
                else
                    http.ContentLength = 0;

                using (var response = (HttpWebResponse)http.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    // The body is decoded as UTF-8 whatever charset the response declares.
                    return reader.ReadToEnd();
                }
            }
            catch
            {
                // Timeouts, network errors and non-success statuses all return null. An empty
                // response body comes back as an empty string instead, so callers can tell the two
                // apart.
                return null;
            }
        }

        public static T Post<T>()
        {
            return default(T);
        }

        public static string Get()
        {
            return string.Empty;
        }


        public static T Get<T>()
        {
            return default(T);
        }
    }
}
