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
    [Collection("Site")]
    public class WebApiRouteTests
    {
        private static JObject Post(string path, string body)
        {
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            config.EnsureInitialized();
            using (var server = new HttpServer(config))
            using (var client = new HttpClient(server))
            {
                HttpResponseMessage response = client.PostAsync("http://localhost/api/" + path, new StringContent(body, Encoding.UTF8, "application/json")).Result;
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
                return JObject.Parse(response.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void ReportRoutesAnswerJsonAndAnOperatorWithoutLoginSeesNoRows()
        {
            JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.Value = null;

            JObject answer = Post("RptSaleSummaryMonthAnalyze/Query", "{rows:10, page:1, gridFlag:'r', start_date:'2026-01-01', end_date:'2026-03-31'}");
            Assert.True((bool)answer["success"], (string)answer["message"]);
            Assert.Empty((JArray)answer["rows"]);
        }
    }
}
