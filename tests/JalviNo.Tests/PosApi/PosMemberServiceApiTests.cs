/*
 * Calls the member-service endpoints under api/POS: the SMS verification code, mother-and-baby
 * data, a member's salesman and the card read for a deposit. The constructor seeds one member with
 * one baby row. The verification test relies on the code table being cleared for this mobile
 * number first, so that the initial "not found" answer holds. Cleanup deletes by mobile number and
 * by the A14 prefix, before and after each test.
 */
using System;
using System.Data;
using System.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosApi
{
    /// <summary>
    /// POSController.SaleReturns.cs through api/POS: the SMS verification code sent, read and checked once; mother-and-baby data;
    /// a member's salesman and the member card read for a deposit.
    /// </summary>
    [Collection("Site")]
    public class PosMemberServiceApiTests : IDisposable
    {
        private const string Card = "A14V001";
        private const string Mobile = "13914146001";

        public PosMemberServiceApiTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_status, branch_no, vip_name, mobile) VALUES (@c, 'A14VN1', '0', 'A14B6', N'丙十四', @m)", P("@c", Card), P("@m", Mobile));
            Exec("INSERT INTO t_rm_vip_info_spec_mombaby (card_id, baby_name, baby_sex, baby_birthday) VALUES (@c, N'小丙', '1', '2025-05-01')", P("@c", Card));
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            // Codes are keyed by mobile, so clearing them makes GetCodeMsg start from the
            // not-found state.
            Exec("DELETE FROM t_sys_msg_code WHERE mobile = @m", P("@m", Mobile));
            Exec("DELETE FROM t_rm_vip_info_spec_mombaby WHERE card_id LIKE 'A14%'");
            Exec("DELETE FROM t_rm_vip_info WHERE card_id LIKE 'A14%'");
        }

        [Fact]
        public void AVerificationCodeIsSentThenReadAndCheckedOnce()
        {
            // Before any code is sent, GetCodeMsg answers the not-found-or-expired message.
            Assert.Equal("验证码不存在或已过期！", PosApi.Post<Result<string>>("GetCodeMsg?mobile=" + Mobile).Message);

            PosApi.Post<string>("SendCodeMsg?mobile=" + Mobile);
            Result<string> code = PosApi.Post<Result<string>>("GetCodeMsg?mobile=" + Mobile);
            Assert.True(code.Success);
            // The code that was sent and read back is 4 characters long.
            Assert.Equal(4, code.Data.Length);

            // A wrong code is refused. The right code passes once, and a second check with the
            // same code fails.
            Assert.False(PosApi.Post<bool>("CheckCodeMsg?mobile=" + Mobile + "&code=x" + code.Data));
            Assert.True(PosApi.Post<bool>("CheckCodeMsg?mobile=" + Mobile + "&code=" + code.Data));
            Assert.False(PosApi.Post<bool>("CheckCodeMsg?mobile=" + Mobile + "&code=" + code.Data));
        }

        [Fact]
        public void AMembersBabiesSalesmanAndDepositCardAreAnswered()
        {
            // The answer is a JSON string whose items use BabyName rather than the column name
            // baby_name.
            JArray babies = JArray.Parse(PosApi.Post<string>("GetMombabySpecInfoList?vipCardId=" + Card));
            Assert.Equal("小丙", (string)babies.Single()["BabyName"]);

            // The new salesman is written to sale_id. An unknown card answers false.
            Assert.True(PosApi.Post<bool>("UpdateVipSaleID?sale_id=A14S&card_id=" + Card));
            Assert.Equal("A14S", Query("SELECT sale_id FROM t_rm_vip_info WHERE card_id = @c", P("@c", Card)).Rows[0][0].ToString());
            Assert.False(PosApi.Post<bool>("UpdateVipSaleID?sale_id=A14S&card_id=A14NONE"));

            // The table comes back named after the action, holding the member's card number.
            DataTable card = PosApi.PostBinary<DataTable>("GetSingleVipCardJC?cardId=" + Card);
            Assert.Equal("GetSingleVipCardJC", card.TableName);
            Assert.Equal("A14VN1", card.Rows[0]["card_no"].ToString());
        }
    }
}
