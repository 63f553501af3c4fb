/*
 * Posts a report query through the site's routes with no logged-in operator and expects a
 * successful JSON answer whose rows array is empty.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalviNo.Tests.WebApi
{
    /// <summary>
    /// The report routes as the site serves them (ApiRoutes).
    /// </summary>
    [Collection("Site")]
    public class WebApiRouteTests
    {
        [Fact]
        public void ReportRoutesAnswerJsonAndAnOperatorWithoutLoginSeesNoRows()
        {
            // Clearing the global context value means no operator is logged in when the route runs
            // the query.
            JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.Value = null;

            JObject answer = ApiRoutes.Post("RptSaleSummaryMonthAnalyze/Query", "{rows:10, page:1, gridFlag:'r', start_date:'2026-01-01', end_date:'2026-03-31'}");
            Assert.True((bool)answer["success"], (string)answer["message"]);
            Assert.Empty((JArray)answer["rows"]);
        }
    }
}
