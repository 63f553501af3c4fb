using System;
using System.Net;
using System.Text;
using JalviNo.eShop.PosModel;
using JalviNo.Tests.Site;
using Xunit;

namespace JalviNo.Tests.PosApi2
{
    /// <summary>
    /// POSController.TakeoutOrders through api/POS: a takeout order's state set and asked of the platform at the address in settings.
    /// </summary>
    [Collection("Site")]
    public class TakeoutApiTests
    {
        [Fact]
        public void OrderStatePostsInARowAllGoToTheTakeoutPlatform()
        {
            SiteHarness.NoRequest();
            string bill = "Q28" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Three of each, in turn: a host gets two connections, so a post that kept its response open would stop the third.
            for (int i = 1; i <= 3; i++)
            {
                ResponseDto u = PosApi.PosApi.Post<ResponseDto>("UpdateOrderState?funcName=ConfirmOrder&online_billno=" + bill + "&businessType=ELM&reason=&offline_branchNo=Q15B&isDemo=false");
                Assert.True(u.success, u.message);
                ResponseDto<QueryOrderStateResultDto> r = PosApi.PosApi.Post<ResponseDto<QueryOrderStateResultDto>>(
                    "QueryOrderState?funcName=queryOrder&online_billno=" + bill + "&businessType=ELM&reason=&offline_branchNo=Q15B&Status=1&refundStatus=0&isDemo=false");

                // The platform answered "sucess": a success with no error code, and the state the till passed stands (the answer has no Result).
                Assert.True(r.success, r.message);
                Assert.True(string.IsNullOrEmpty(r.ErrorCode), r.ErrorCode);
                Assert.Equal("1", r.Result.Status);
            }
            string sent = new WebClient { Encoding = Encoding.UTF8 }.DownloadString("http://127.0.0.1:8093/");
            Assert.Equal(6, sent.Split(new[] { "\"OnlineBillNo\": \"" + bill + "\"" }, StringSplitOptions.None).Length - 1);
        }
    }
}
