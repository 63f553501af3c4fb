using System.Net;
using System.Text;
using JalviNo.eShop.PosModel;
using JalviNo.Tests.Site;
using Xunit;

namespace JalviNo.Tests.PosApi2
{
    /// <summary>
    /// POSController.11 through api/POS: a takeout order's state asked of the platform at the address in settings.
    /// </summary>
    [Collection("Site")]
    public class TakeoutApiTests
    {
        [Fact]
        public void AnOrderStateQueryGoesToTheTakeoutPlatform()
        {
            SiteHarness.NoRequest();
            ResponseDto<QueryOrderStateResultDto> r = PosApi.PosApi.Post<ResponseDto<QueryOrderStateResultDto>>(
                "QueryOrderState?funcName=queryOrder&online_billno=Q15ON1&businessType=ELM&reason=&offline_branchNo=Q15B&Status=1&refundStatus=0&isDemo=false");

            // The platform answered "sucess": no error code, and the state the till passed stands (the answer has no Result).
            Assert.True(string.IsNullOrEmpty(r.ErrorCode), r.ErrorCode);
            Assert.Equal("1", r.Result.Status);
            // A connection group of its own: the query leaves its response to the platform open, as the code does.
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:8093/");
            request.ConnectionGroupName = "Q15";
            string sent;
            using (var response = request.GetResponse())
            using (var reader = new System.IO.StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                sent = reader.ReadToEnd();
            }
            Assert.Contains("\"OnlineBillNo\": \"Q15ON1\"", sent);
            Assert.Contains("\"businessType\": \"ELM\"", sent);
        }
    }
}
