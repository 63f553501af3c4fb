/*
 * Runs the pick-up notice under each send-type setting to see which channels it uses and how the
 * queue row is marked. Then runs the sender's own schedule, which takes its templates from the
 * database.
 */
extern alias Sender;
using Sender::WxMessageSend;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Sender
{
    public class ChannelAndStartTests : SenderTest
    {
        /// <summary>
        /// SendType 0 texts only; 1 hands the notice to WeChat (send_flag 2, WeChat waiting); 2 texts a member with a mobile
        /// (WeChat too) unless OnlySendWx, which hands members bound to WeChat over and texts the others.
        /// </summary>
        [Theory]
        [InlineData("0", false, true, false, true, "1", "2")]
        [InlineData("0", false, false, false, false, null, null)]
        [InlineData("1", false, true, true, false, "2", "0")]
        [InlineData("2", false, true, true, true, "1", "0")]
        [InlineData("2", false, false, true, false, "2", "0")]
        [InlineData("2", true, true, true, false, "2", "0")]
        [InlineData("2", true, true, false, true, "1", "2")]
        public void PickupNoticeTakesTheChannelsTheSendTypeChooses(string sendType, bool onlySendWx, bool hasMobile, bool hasOpenid,
            bool sms, string sendFlag, string sendFlagWx)
        {
            // The card id spells out the four case inputs, so each theory row writes and reads
            // only its own queue rows.
            string card = "SNQ" + sendType + (onlySendWx ? "1" : "0") + (hasMobile ? "1" : "0") + (hasOpenid ? "1" : "0");
            string mobile = NewMobile();
            Member(card, hasMobile ? mobile : null, "取货", openid: hasOpenid ? "o" + card : null);
            // sell_way B makes this a pick-up line, and com_flag 0 leaves it unhandled.
            Luggage(card + "-L", card, "B", "0", "奶粉2罐");
            // This overrides the constructor's default of SendType 0 for this case.
            UseSendType(sendType, onlySendWx);
            bool error = false;
            var service = NewService();

            for (int run = 0; run < 2; run++)
            {
                service.VipPickupSendMessage(1, "#vip_name您已取走#other2，单号#flow_no", WindowStart, System.DateTime.Now, "", 24, ref error);
            }

            string text = "取货您已取走奶粉2罐，单号" + card + "-L";
            Assert.False(error);
            Assert.Equal(sms ? new[] { text } : new string[0], Sms(mobile));
            var rows = Query("SELECT send_flag, send_flag_wx, mess FROM mess_t_vip_message WHERE card_id = @card AND oper_type = 'Q'", P("@card", card)).Rows;
            // When no channel applies (SendType 0 and no mobile), no queue row is written at all.
            Assert.Equal(sendFlag == null ? 0 : 1, rows.Count);
            if (sendFlag != null)
            {
                Assert.Equal(new object[] { sendFlag, sendFlagWx, text }, rows[0].ItemArray);
            }
        }

        [Fact]
        public void TheStartRunsTheSwitchedOnNoticesWithTheDatabasesTemplates()
        {
            string mobile = NewMobile();
            Member("SNS1", mobile, "开卡");
            Pending("C", "SNS1");
            // The expected text is built from the stored template rather than a literal, so it
            // follows whatever mess_newcard_text holds.
            string template = Query("SELECT sys_var_value FROM t_sys_system WHERE sys_var_id = 'mess_newcard_text'").Rows[0][0].ToString();

            var schedule = new SendSchedule();
            // HasError is checked after the pass that sends; the second pass must then add
            // nothing.
            schedule.RunPass();
            Assert.False(schedule.HasError);
            schedule.RunPass();

            string text = template.Replace("#vip_name", "开卡").Replace("#card_no", "SNS1");
            Assert.Equal(new[] { text }, Sms(mobile));
            Assert.Equal("1", Queue("SNS1", "C")[0]["send_flag"]);
        }
    }
}
