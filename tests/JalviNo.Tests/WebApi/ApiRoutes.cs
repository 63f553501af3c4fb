/*
 * Sends one request through the site's own Web API routes hosted in memory and returns the parsed
 * JSON body. Send builds and initializes a new configuration on each call and hands the request
 * straight to HttpServer, so no port is opened. It fails the test unless the status is 200 and the
 * content type is JSON. Post casts that body to an object, so it suits only actions that answer
 * with a JSON object.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using JalviNo.CalteNo.WebApi;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalviNo.Tests.WebApi
{
    /// <summary>
    /// The routes as the site registers them (WebApiConfig.Register), served in memory: api/{controller}/{action} reaches the
    /// controllers of the Web API assembly and answers JSON.
    /// </summary>
    public static class ApiRoutes
    {
        public static JToken Send(HttpMethod method, string pathAndQuery, string body = null)
        {
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            config.EnsureInitialized();
            using (var server = new HttpServer(config))
            using (var client = new HttpClient(server))
            {
                var request = new HttpRequestMessage(method, "http://localhost/api/" + pathAndQuery);
                if (body != null)
                {
                    request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                }
                HttpResponseMessage response = client.SendAsync(request).Result;
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
                return JToken.Parse(response.Content.ReadAsStringAsync().Result);
            }
        }

        public static JObject Post(string path, string body)
        {
            return (JObject)Send(HttpMethod.Post, path, body);
        }
    }
}
