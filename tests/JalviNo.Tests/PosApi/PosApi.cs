using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using JalviNo.CalteNo.WebApi;
using JalviNo.eShop.PosModel.common;
using Newtonsoft.Json;
using Xunit;

namespace JalviNo.Tests.PosApi
{
    /// <summary>
    /// Calls api/POS/{action} as a till does, through the routes the site registers (WebApiConfig.Register), served in
    /// memory: arguments in the query string, data posted as DataTableConvertor.ToBinaryString writes it.
    /// </summary>
    public static class PosApi
    {
        public static string Post(string actionAndQuery, object body = null)
        {
            return PostTo("POS", actionAndQuery, body);
        }

        /// <summary>The same call to another controller of the tills (Tools, DownLoad, UpLoad).</summary>
        public static string PostTo(string controller, string actionAndQuery, object body = null)
        {
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            config.IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always;
            config.EnsureInitialized();
            using (var server = new HttpServer(config))
            using (var client = new HttpClient(server))
            {
                var content = new StringContent(body == null ? string.Empty : DataTableConvertor.ToBinaryString(body), Encoding.UTF8, "text/plain");
                HttpResponseMessage response = client.PostAsync("http://localhost/api/" + controller + "/" + actionAndQuery, content).Result;
                string text = response.Content == null ? string.Empty : response.Content.ReadAsStringAsync().Result;
                Assert.True(response.IsSuccessStatusCode, text);
                return text;
            }
        }

        public static T Post<T>(string actionAndQuery, object body = null)
        {
            return JsonConvert.DeserializeObject<T>(Post(actionAndQuery, body));
        }

        /// <summary>An action answering DataTableConvertor.ToBinaryString(data), read back.</summary>
        public static T PostBinary<T>(string actionAndQuery, object body = null)
        {
            return DataTableConvertor.FromBinaryString<T>(Post<string>(actionAndQuery, body));
        }
    }
}
