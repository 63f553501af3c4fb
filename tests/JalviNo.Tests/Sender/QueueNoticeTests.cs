/*
 * Runs the member-notice jobs of the Sender assembly, reached through the extern alias, against
 * members and pending queue rows that each test seeds. Most tests run a job twice and check three
 * things: one SMS went out, the qualifying rows have send_flag "1" and the filled message, and the
 * others stay at "0". The points jobs also move a breakpoint to the flow id of the row they sent.
 * The last two tests call Sender DAL classes directly: a stored-plan expiry query and a batch of
 * SQL submitted to a named database.
 */
extern alias Sender;
using System;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Sender
{
    /// <summary>
    /// Notices the database queues as pending rows of mess_t_vip_message (no business table of their own):
    /// the job fills the template, sends the SMS and marks the row, so a second run finds nothing.
    /// </summary>
    public class QueueNoticeTests : SenderTest
    {
        /// <summary>The birthday hour setting "1/h" with h in hours and tenths, half an hour before now.</summary>
        private static string HalfHourAgo() => "1/" + (DateTime.Now.TimeOfDay.TotalHours - 0.5).ToString("0.0");

        /// <summary>
        /// With threshold 200, the balance of 123.45 qualifies and 500.00 does not. #vip_name and
        /// #residual_amt are filled in the SMS and queue text, while the single t_ms_mess_flow row
        /// also carries the signature appended at the end.
        /// </summary>
        [Fact]
        public void LowBalanceGoesOnlyToMembersBelowTheThreshold()
        {
            string low = NewMobile(), high = NewMobile();
            Member("SNV1", low, "余一", residualAmt: "+f8MVkmQdI8=");   // 123.45
            Member("SNV2", high, "余二", residualAmt: "LClutxx6w5I=");  // 500.00
            Pending("V", "SNV1");
            Pending("V", "SNV2");
            bool error = false;
            var service = NewService();

            for (int run = 0; run < 2; run++)
            {
                service.VipStoredCardAmtLowerSendMessage(1, 200, "#vip_name您的储值余额#residual_amt元", "【会员中心】", ref error);
            }

            Assert.False(error);
            Assert.Equal(new[] { "余一您的储值余额123.45元" }, Sms(low));
            Assert.Empty(Sms(high));
            Assert.Equal("1", Queue("SNV1", "V")[0]["send_flag"]);
            Assert.Equal("余一您的储值余额123.45元", Queue("SNV1", "V")[0]["mess"]);
            Assert.Equal("0", Queue("SNV2", "V")[0]["send_flag"]);
            var log = Query("SELECT mess, mobile, memo FROM t_ms_mess_flow WHERE card_id = 'SNV1'").Rows;
            Assert.Equal(1, log.Count);
            Assert.Equal("余一您的储值余额123.45元【会员中心】", log[0]["mess"]);
        }

        /// <summary>
        /// The setting "1/24" sends nothing on the first call; HalfHourAgo then lets both runs
        /// through, and only one SMS results. SNB2 has no mobile, so its row stays at "0".
        /// </summary>
        [Fact]
        public void BirthdayNoticeSkipsMembersWithoutMobileAndWaitsForTheSetHour()
        {
            string mobile = NewMobile();
            Member("SNB1", mobile, "寿星");
            Member("SNB2", null, "无号");
            Pending("7", "SNB1");
            Pending("7", "SNB2");
            bool error = false;
            var service = NewService();

            service.VipBirthdayFrontDaySendMessage(1, 3, "00:00:00", "23:59:59", "1/24", "#vip_name生日快乐", "", ref error);
            Assert.Empty(Sms(mobile));

            for (int run = 0; run < 2; run++)
            {
                // Example: at 14:30, TotalHours is 14.5, so the setting becomes "1/14.0".
                service.VipBirthdayFrontDaySendMessage(1, 3, "00:00:00", "23:59:59", HalfHourAgo(), "#vip_name生日快乐", "", ref error);
            }

            Assert.False(error);
            Assert.Equal(new[] { "寿星生日快乐" }, Sms(mobile));
            Assert.Equal("1", Queue("SNB1", "7")[0]["send_flag"]);
            Assert.Equal("0", Queue("SNB2", "7")[0]["send_flag"]);
        }

        /// <summary>
        /// Two runs give one SMS, and the queue row keeps the filled text.
        /// </summary>
        [Fact]
        public void BabyBirthdayNoticeIsSentOnce()
        {
            string mobile = NewMobile();
            Member("SNY1", mobile, "宝妈");
            Pending("8", "SNY1");
            bool error = false;
            var service = NewService();

            for (int run = 0; run < 2; run++)
            {
                service.BabyBirthdayFrontDaySendMessage(1, 3, "00:00:00", "23:59:59", HalfHourAgo(), "#vip_name：宝宝生日快乐", "", ref error);
            }

            Assert.False(error);
            Assert.Equal(new[] { "宝妈：宝宝生日快乐" }, Sms(mobile));
            Assert.Equal("宝妈：宝宝生日快乐", Queue("SNY1", "8")[0]["mess"]);
        }

        /// <summary>
        /// With threshold 500, 600 points qualify and 100 do not; #acc_num is written with two
        /// decimals, as 600.00. Breakpoint "2" ends on SN9A's flow id.
        /// </summary>
        [Fact]
        public void PointsReachedGoesToMembersAtTheThresholdAndMovesTheBreakpoint()
        {
            string reached = NewMobile(), below = NewMobile();
            Member("SN9A", reached, "积满", acc: 600);
            Member("SN9B", below, "未满", acc: 100);
            string flowId = Pending("9", "SN9A");
            Pending("9", "SN9B");
            bool error = false;
            var service = NewService();

            for (int run = 0; run < 2; run++)
            {
                service.VipAccFullSendMessage(1, 500, "#vip_name积分已达#acc_num", "", ref error);
            }

            Assert.False(error);
            Assert.Equal(new[] { "积满积分已达600.00" }, Sms(reached));
            Assert.Empty(Sms(below));
            Assert.Equal("0", Queue("SN9B", "9")[0]["send_flag"]);
            Assert.Equal(flowId, Breakpoint("t_rm_vip_info", "2"));
        }

        /// <summary>
        /// Remaining points are accumulated minus deducted: 800 − 100 = 700 reaches 500, while 800
        /// − 400 = 400 does not. Breakpoint "1" takes SNRA's flow id.
        /// </summary>
        [Fact]
        public void RemainingPointsCountAccumulatedLessDeducted()
        {
            string enough = NewMobile(), spent = NewMobile();
            Member("SNRA", enough, "剩余多", acc: 800, dec: 100);
            Member("SNRB", spent, "剩余少", acc: 800, dec: 400);
            string flowId = Pending("R", "SNRA");
            Pending("R", "SNRB");
            bool error = false;
            var service = NewService();

            for (int run = 0; run < 2; run++)
            {
                service.VipResidualAccEqualsSendMessage(1, 500, "#vip_name剩余积分#acc_num", "", "00:00:00", "23:59:59", ref error);
            }

            Assert.False(error);
            Assert.Equal(new[] { "剩余多剩余积分700.00" }, Sms(enough));
            Assert.Empty(Sms(spent));
            Assert.Equal(flowId, Breakpoint("t_rm_vip_info", "1"));
        }

        /// <summary>
        /// SNC2's pending row is dated three days back, falls outside WindowStart..now, and stays
        /// at "0".
        /// </summary>
        [Fact]
        public void NewCardNoticeTakesCardsOfTheWindowAndHandsThemToWeChatUnderSendType1()
        {
            string fresh = NewMobile(), old = NewMobile(), wx = NewMobile();
            Member("SNC1", fresh, "新卡");
            Member("SNC2", old, "旧卡");
            Member("SNC3", wx, "微信", openid: "oSNC3");
            Pending("C", "SNC1");
            Pending("C", "SNC2", operDate: DateTime.Now.AddDays(-3));
            bool error = false;
            var service = NewService();

            for (int run = 0; run < 2; run++)
            {
                service.VipNewCardSendMessage(1, "欢迎#vip_name，卡号#card_no", WindowStart, DateTime.Now, "", ref error);
            }
            // The send type changes only after both runs, and SNC3's row is queued only after
            // that. Under type "1" that row gets no SMS; it gets send_flag "2", send_flag_wx "0"
            // and the filled text.
            UseSendType("1", false);
            Pending("C", "SNC3");
            service.VipNewCardSendMessage(1, "欢迎#vip_name，卡号#card_no", WindowStart, DateTime.Now, "", ref error);

            Assert.False(error);
            Assert.Equal(new[] { "欢迎新卡，卡号SNC1" }, Sms(fresh));
            Assert.Empty(Sms(old));
            Assert.Equal("0", Queue("SNC2", "C")[0]["send_flag"]);
            Assert.Empty(Sms(wx));
            var handed = Queue("SNC3", "C")[0];
            Assert.Equal("2", handed["send_flag"]);
            Assert.Equal("0", handed["send_flag_wx"]);
            Assert.Equal("欢迎微信，卡号SNC3", handed["mess"]);
        }

        /// <summary>
        /// With 3 warn days, a plan valid for 2 more days is returned and one valid for 30 is not;
        /// the row carries the queue flow id, the stored sheet number and the plan name.
        /// </summary>
        [Fact]
        public void StoredPlanExpiryRowsAreTheUnsentOnesOfPlansExpiringWithinTheWarnDays()
        {
            Member("SNE1", NewMobile(), "将到期");
            Member("SNE2", NewMobile(), "远到期");
            const string stored = "INSERT INTO t_rm_vip_stored (sheet_no, card_id, server_no, valid_date) VALUES (@no, @card, 'SN-S1', @date)";
            Exec(stored, P("@no", "SNE-S1"), P("@card", "SNE1"), P("@date", DateTime.Today.AddDays(2)));
            Exec(stored, P("@no", "SNE-S2"), P("@card", "SNE2"), P("@date", DateTime.Today.AddDays(30)));
            string flowId = Pending("O", "SNE1", "SNE-S1");
            Pending("O", "SNE2", "SNE-S2");

            // The query returns rows of every card, so the Select keeps only this test's SNE
            // cards.
            var rows = new Sender::DAL.VipStoredDAL().FindStoredExpireByWarnDay(3).Select("VipCardId LIKE 'SNE%'");

            Assert.Equal(new[] { flowId + "|SNE-S1|洗护套餐" }, Array.ConvertAll(rows, r => r["flow_id"] + "|" + r["StoredSheetNo"] + "|" + r["StoredPlanName"]));
        }

        /// <summary>
        /// Connection details come from DBHelper.ConnectionString. Submitting to the same server
        /// with "_absent" added to the catalog returns false and leaves no row. The same object,
        /// with its statement still queued, then succeeds on the real catalog and adds exactly one
        /// row.
        /// </summary>
        [Fact]
        public void ChangesSubmittedForAnotherDatabaseAreMadeThereOnly()
        {
            var cs = new System.Data.SqlClient.SqlConnectionStringBuilder(EVMETOR.ISHOP4.DAL.DBHelper.ConnectionString);
            var changes = new Sender::DAL.ModSqlExecute();
            changes.Add("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES ('SN09', N'九号店')");

            Assert.False(changes.SubmitChanges(cs.DataSource, cs.InitialCatalog + "_absent", cs.UserID, cs.Password));
            Assert.Equal(0, Query("SELECT branch_no FROM t_bd_branch_info WHERE branch_no = 'SN09'").Rows.Count);
            Assert.True(changes.SubmitChanges(cs.DataSource, cs.InitialCatalog, cs.UserID, cs.Password));
            Assert.Equal(1, Query("SELECT branch_no FROM t_bd_branch_info WHERE branch_no = 'SN09'").Rows.Count);
        }
    }
}
