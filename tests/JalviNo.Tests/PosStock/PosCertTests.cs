/*
 * Tests how PosService numbers, saves and checks coupons against seeded S12-prefixed rows. Type
 * S12T1 numbers in sequence with prefix S12, suffix X and step 2, and type S12T2 numbers at
 * random. S12T1 is limited to branch S12B3, item S12I9 and 1 per member. Cleanup runs both in the
 * constructor and in Dispose, so each test starts from the same rows.
 */
using System;
using System.Data;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosStock
{
    /// <summary>
    /// The coupon jobs of PosService.Coupons: numbering the coupons a till issues, saving and using them, and the checks
    /// before a member's coupon is taken (owner, branch, daily limit).
    /// </summary>
    [Collection("Site")]
    public class PosCertTests : IDisposable
    {
        private const string Branch = "S12B3";

        public PosCertTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
            // S120005X is the highest existing number of S12T1, and sequential numbering continues
            // from it.
            Exec(@"INSERT INTO t_rm_cert_info (cert_code, cert_name, cert_amt, limit_num, gen_type, prefix, suffiex, prefix_type, start_no, step) VALUES ('S12T1', N'十元券', 10, 1, '3', 'S12', 'X', '0', '0001', 2);
                   INSERT INTO t_rm_cert_info (cert_code, cert_name, cert_amt, gen_type, random_num) VALUES ('S12T2', N'随机券', 5, '4', 4);
                   INSERT INTO t_rm_gift_cert (cert_no, cert_code, card_id, cert_status) VALUES ('S120005X', 'S12T1', '', '1');
                   INSERT INTO t_rm_cert_branch (cert_code, branch_type, branch_no) VALUES ('S12T1', 'U', 'S12B3');
                   INSERT INTO t_rm_cert_item (cert_code, item_no) VALUES ('S12T1', 'S12I9')");
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            Exec(@"DELETE FROM t_rm_cert_info WHERE cert_code LIKE 'S12%'; DELETE FROM t_rm_cert_branch WHERE cert_code LIKE 'S12%';
                   DELETE FROM t_rm_cert_item WHERE cert_code LIKE 'S12%'; DELETE FROM t_rm_gift_cert WHERE cert_code LIKE 'S12%'");
        }

        [Fact]
        public void IssuedCouponsAreNumberedAfterTheLastOneOrAtRandom()
        {
            // Asks for 2 of S12T1 and 3 of S12T2, pairing the two comma lists by position, for 5
            // rows in all.
            DataTable dt = new PosService().GetPosCertficateDataTable("S12T1,S12T2", "2,3", Branch);

            Assert.Equal(5, dt.Rows.Count);
            // From S120005X with step 2, the next numbers are S120007X and S120009X.
            Assert.Equal("S120007X", dt.Rows[0]["giftCertNo"]);
            Assert.Equal("S120009X", dt.Rows[1]["giftCertNo"]);
            for (int i = 2; i < 5; i++)
            {
                string no = (string)dt.Rows[i]["giftCertNo"];
                Assert.Equal("4", dt.Rows[i]["genType"]);
                // Random numbers are the branch, today's yyMMdd and four digits, matching
                // random_num 4.
                Assert.Matches("^S12B3" + DateTime.Now.ToString("yyMMdd") + "[0-9]{4}$", no);
            }
        }

        [Fact]
        public void ASavedCouponIsCheckedBeforeUseAndCountedWhenUsed()
        {
            var service = new PosService();
            // Saves two S12T1 coupons for member S12V9 from JSON and returns how many were saved.
            Assert.Equal(2, service.SaveGiftCertNo("[{\"cert_no\":\"S12C01\",\"cert_code\":\"S12T1\",\"card_id\":\"S12V9\",\"gift_type\":\"L\",\"cert_amt\":10}," +
                "{\"cert_no\":\"S12C02\",\"cert_code\":\"S12T1\",\"card_id\":\"S12V9\",\"gift_type\":\"L\",\"cert_amt\":10}]"));
            Assert.Equal(2, service.IsExistGiftCertNo("S12C01,S12C02,S12C03").Rows.Count);
            string msg = null;

            // Each refusal returns null and sets msg: an unknown number, another member, and then
            // a branch not linked to S12T1.
            Assert.Null(service.GiftCertL("S12C03", Branch, "S12V9", "L", ref msg));
            Assert.Equal("领用券不存在或已过期。", msg);
            Assert.Null(service.GiftCertL("S12C01", Branch, "S12V0", "L", ref msg));
            Assert.Equal("领用券只允许指定会员使用，请确认！", msg);
            Assert.Null(service.GiftCertL("S12C01", "S12B4", "S12V9", "L", ref msg));
            Assert.Equal("不允许在此分店使用。", msg);
            Assert.Equal("S12I9", service.GiftCertL("S12C01", Branch, "S12V9", "L", ref msg).Rows[0]["item_no"].ToString().Trim());

            // Tying S12C01 to sale S12F9 counts it as used. With S12T1's limit of 1, S12C02 is
            // then refused for the day, and DeleteGiftCertNo removes one of the two.
            service.UpdateGiftCertFlowNo("S12C01", "S12F9");
            Assert.Equal(1, service.GetMemberUsedCertNums("S12V9", "S12T1"));
            Assert.Equal("[{\"cert_code\":\"S12T1\",\"used_num\":1,\"remain_num\":1}]", service.GetGiftCertStatisticsByCertnoWithCardId("S12V9", new[] { "S12T1" }));
            Assert.Equal("S12C01", service.GetUseGiftCertInfoBySaleFlowNo("S12F9").Rows[0]["cert_no"].ToString().Trim());
            Assert.Null(service.GiftCertL("S12C02", Branch, "S12V9", "L", ref msg));
            Assert.Equal("已超当日使用次数。", msg);
            Assert.Equal(1, service.DeleteGiftCertNo("S12C01,S12C02"));
        }
    }
}
