using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using JalviNo.CalteNo.WebApi;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalviNo.Tests.WebApi.Common
{
    /// <summary>
    /// api/Common/{action} as the site registers the routes (WebApiConfig.Register), served in memory.
    /// </summary>
    public static class CommonApi
    {
        public static JToken Send(HttpMethod method, string pathAndQuery, string body = null)
        {
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            config.EnsureInitialized();
            using (var server = new HttpServer(config))
            using (var client = new HttpClient(server))
            {
                var request = new HttpRequestMessage(method, "http://localhost/api/Common/" + pathAndQuery);
                if (body != null)
                {
                    request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                }
                HttpResponseMessage response = client.SendAsync(request).Result;
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                return JToken.Parse(response.Content.ReadAsStringAsync().Result);
            }
        }

        public static JObject Post(string action, string body)
        {
            return (JObject)Send(HttpMethod.Post, action, body);
        }
    }
}
