/*
 * Tests VipService against member rows seeded once in the static constructor. Every key starts
 * with "VS", so the seeding can first delete leftovers from earlier runs. Each test reads results
 * back through Db.Query or through GetSingleVipCard. This shows how card lookup derives the
 * current points and the discount, and how SendVipAcc writes a points row and updates the member.
 * The tests share these rows, so a test that sends points to VS-OK changes what another test later
 * reads for that card.
 */
using System;
using JalviNo.CalteNo.Domain.Vip.Command;
using JalviNo.CalteNo.Domain.Vip.Implement;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Domain
{
    public class VipServiceTests
    {
        /// <summary>
        /// xUnit runs a static constructor once per test class, not once per test, so these rows
        /// persist across all the tests below.
        /// </summary>
        static VipServiceTests()
        {
            Exec(@"DELETE FROM t_rm_vip_info WHERE card_id LIKE 'VS%'; DELETE FROM t_rm_vip_acclist WHERE card_id LIKE 'VS%';
                   DELETE FROM t_rm_vip_type WHERE type_id LIKE 'VS%'; DELETE FROM t_rm_vip_discount WHERE vip_type LIKE 'VS%';
                   DELETE FROM t_bd_branch_info WHERE branch_no = 'VS01'");
            // VS1 is a card type that can store points (acc_flag '1'), with a base discount of
            // 0.95 and two accumulated-points tiers: 100 points give 0.9 and 500 give 0.8. VS2 has
            // acc_flag '0' and gets no points.
            Exec(@"INSERT INTO t_bd_branch_info (branch_no, branch_name, branch_clsno, isviponly) VALUES ('VS01', N'一店', '01', '0');
                   INSERT INTO t_rm_vip_type (type_id, type_name, saving_flag, discount, acc_flag, item_flag, branch_clsno) VALUES ('VS1', N'金卡', '1', 0.95, '1', '0', 'ALL');
                   INSERT INTO t_rm_vip_type (type_id, type_name, saving_flag, discount, acc_flag, item_flag, branch_clsno) VALUES ('VS2', N'普卡', '0', 1, '0', '0', 'ALL');
                   INSERT INTO t_rm_vip_discount (vip_type, acc_num, acc_disc) VALUES ('VS1', 100, 0.9);
                   INSERT INTO t_rm_vip_discount (vip_type, acc_num, acc_disc) VALUES ('VS1', 500, 0.8)");
            // Every seeded card starts with acc_num 300 and dec_num 50, so its current points are
            // 300 − 50 = 250.
            const string insert = @"INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, acc_num, dec_num, residual_amt, vip_start_date, vip_end_date)
                                    VALUES (@id, @id, @type, @status, 'VS01', 300, 50, @amt, '2020-01-01', '2099-12-31')";
            // residual_amt is stored in the encoded form the program writes. GetSingleVipCard is
            // expected to turn it back into a readable amount.
            Exec(insert, P("@id", "VS-OK"), P("@type", "VS1"), P("@status", "0"), P("@amt", "+f8MVkmQdI8="));
            Exec(insert, P("@id", "VS-STOP"), P("@type", "VS1"), P("@status", "2"), P("@amt", "+f8MVkmQdI8="));
            // Status '0' is a usable card. '2' marks a stopped card and '3' a lost one, and the
            // lookup refuses both.
            Exec(insert, P("@id", "VS-LOST"), P("@type", "VS1"), P("@status", "3"), P("@amt", DBNull.Value));
            Exec(insert, P("@id", "VS-NOACC"), P("@type", "VS2"), P("@status", "0"), P("@amt", DBNull.Value));
        }

        [Fact]
        public void GetSingleVipCardRestoresTheAmountAndTakesTheAccumulatedDiscount()
        {
            var card = new VipService().GetSingleVipCard("VS-OK", false, 1, "0", "0000", "0", false);

            Assert.Equal(1, card.Rows.Count);
            Assert.Equal("123.45", card.Rows[0]["residual_amt"]);
            // The 250 current points reach the 100-point tier but not the 500-point one, so the
            // discount is 0.9 rather than the type's 0.95.
            Assert.Equal(250m, Convert.ToDecimal(card.Rows[0]["now_acc_num"]));
            Assert.Equal(0.9m, Convert.ToDecimal(card.Rows[0]["discount"]));
        }

        [Fact]
        public void StoppedOrLostCardsAreNotFound()
        {
            var service = new VipService();
            Assert.Equal(0, service.GetSingleVipCard("VS-STOP", false, 0, "", "0000", "0", false).Rows.Count);
            Assert.Equal(0, service.GetSingleVipCard("VS-LOST", false, 0, "", "0000", "0", false).Rows.Count);
        }

        [Fact]
        public void SendVipAccWritesThePointsRowAndTouchesTheMember()
        {
            // Sends 20 points to VS-OK, which holds 250 current points, as a flow tagged F001.
            var result = new VipService().SendVipAcc(new VipSendAccCommand
            {
                CardId = "VS-OK", BranchNo = "VS01", SendAcc = 20, OperId = "1001", FlowNo = "F001", SendTime = new DateTime(2026, 12, 1), Memo = "奖励"
            });

            Assert.True(result.Success, result.Message);
            var row = Query("SELECT acc_num, remain_acc, memo, oper_type FROM t_rm_vip_acclist WHERE card_id = 'VS-OK'").Rows[0];
            Assert.Equal(20m, Convert.ToDecimal(row["acc_num"]));
            // remain_acc is the card's current points after the send: 250 + 20 = 270.
            Assert.Equal(270m, Convert.ToDecimal(row["remain_acc"]));
            // The stored memo is the command's Memo, then "#", then its FlowNo.
            Assert.Equal("奖励#F001", row["memo"]);
            Assert.NotEqual(DBNull.Value, Query("SELECT vip_date FROM t_rm_vip_info WHERE card_id = 'VS-OK'").Rows[0]["vip_date"]);
        }

        [Fact]
        public void SentPointsAreAddedToTheMembersPointsAsTheRowRecords()
        {
            // This card gets no residual_amt, so it tests points on a row that has only the point
            // columns.
            Exec(@"INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, acc_num, dec_num, vip_start_date, vip_end_date)
                   VALUES ('VS-ADD', 'VS-ADD', 'VS1', '0', 'VS01', 300, 50, '2020-01-01', '2099-12-31')");
            var command = new VipSendAccCommand { CardId = "VS-ADD", BranchNo = "VS01", SendAcc = 20, OperId = "1001", FlowNo = "F004", SendTime = DateTime.Now };
            Assert.True(new VipService().SendVipAcc(command).Success);

            Assert.Equal(270m, Convert.ToDecimal(Query("SELECT remain_acc FROM t_rm_vip_acclist WHERE card_id = 'VS-ADD'").Rows[0][0]));
            // The card lookup must report the same 270 that the points row records, which shows
            // that the member row itself was updated.
            Assert.Equal(270m, Convert.ToDecimal(new VipService().GetSingleVipCard("VS-ADD", false, 1, "0", "0000", "0", false).Rows[0]["now_acc_num"]));
        }

        [Fact]
        public void PointsGivenToAMemberAddedAtTheTillAreItsRemainingPoints()
        {
            // Adds a member through the till path: PosService.SendVipInfo takes the member as JSON
            // encrypted with PubClass.DESEncrypt and returns 0 on success.
            string member = JalviNo.CalteNo.Common.PubClass.DESEncrypt(new Newtonsoft.Json.Linq.JObject { ["card_id"] = "VS-TILL", ["card_no"] = "VS-TILL",
                ["card_type"] = "VS1", ["branch_no"] = "VS01", ["vip_name"] = "新会员" }.ToString(), "YOUR_DES_KEY");
            Assert.Equal(0, new PosService().SendVipInfo(member));

            var command = new VipSendAccCommand { CardId = "VS-TILL", BranchNo = "VS01", SendAcc = 8, OperId = "1001", FlowNo = "F003", SendTime = DateTime.Now };
            Assert.True(new VipService().SendVipAcc(command).Success);
            // A member added at the till starts with no points, so after sending 8 points the
            // remaining balance is exactly 8.
            Assert.Equal(8m, Convert.ToDecimal(Query("SELECT remain_acc FROM t_rm_vip_acclist WHERE card_id = 'VS-TILL'").Rows[0][0]));
        }

        [Fact]
        public void SendVipAccRefusesZeroPointsAndCardTypesWithoutPoints()
        {
            var service = new VipService();
            // Zero points are refused before the card's type is even considered.
            Assert.False(service.SendVipAcc(new VipSendAccCommand { CardId = "VS-OK", SendAcc = 0 }).Success);
            var result = service.SendVipAcc(new VipSendAccCommand { CardId = "VS-NOACC", SendAcc = 5, FlowNo = "F002", SendTime = DateTime.Now });
            Assert.False(result.Success);
            Assert.Equal("会员不满足赠送积分或者赠送积分为零", result.Message);
            // A refused send must leave no points row behind.
            Assert.Equal(0, Query("SELECT flow_id FROM t_rm_vip_acclist WHERE card_id = 'VS-NOACC'").Rows.Count);
        }
    }
}
