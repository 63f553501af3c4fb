/*
 * Calls DownloadService as a till would. Each kind of data (items, branch prices, promotions,
 * members, mail, pictures, screen ads) is packed into a zip in the site's webservice/zip folder.
 * The answer is an MD5 followed by the package file name, which DownloadHarness.Open checks and
 * reads back into tables. Each test starts from branch D13B with two items seeded by the
 * constructor, takes a fresh service from DownloadHarness.NewService, and adds any further
 * D13-prefixed rows it needs. Dispose removes all D13 rows, deletes the packages whose names begin
 * with the branch number, and puts back the request and configuration the other Site tests use.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosDownload
{
    /// <summary>
    /// DownloadService as a till calls it: a package per kind of data, downloaded whole or after a time stamp.
    /// </summary>
    [Collection("Site")]
    public class DownloadServiceTests : IDisposable
    {
        /// <summary>
        /// Every key the tests write starts with D13, so Cleanup's LIKE 'D13%' deletes catch this
        /// branch, the other branch D13C and all seeded rows.
        /// </summary>
        private const string Branch = "D13B";
        private const string Pos = "D1301";

        public DownloadServiceTests()
        {
            Cleanup();
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES (@b, N'下载测试门店')", P("@b", Branch));
            foreach (string item in new[] { "D13I1", "D13I2" })
            {
                // Both items share one fixed modify_date. Whole downloads include them, and a
                // time-stamp download taken after that date leaves them out unless a test moves
                // their date.
                Exec("INSERT INTO t_bd_item_info (item_no, item_name, sale_price, modify_date) VALUES (@i, @i, 5, @d)", P("@i", item), P("@d", new DateTime(2026, 1, 2, 3, 4, 5)));
            }
        }

        public void Dispose()
        {
            Cleanup();
            // Packages are named from the branch number, so this prefix removes only the zips
            // these tests made.
            DownloadHarness.DeletePackages(Branch);
            SiteHarness.NoRequest();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'D13%'");
            Exec("DELETE FROM t_bd_branch_price WHERE branch_no LIKE 'D13%'");
            Exec("DELETE FROM t_pm_promotion_plan WHERE plan_no LIKE 'D13%'");
            Exec("DELETE FROM t_rm_vip_info WHERE card_id LIKE 'D13%'");
            Exec("DELETE FROM t_bd_adver_info WHERE com_no LIKE 'D13%'");
            // Mail messages are found through their branch links, so the messages are deleted
            // before the link rows that point to them.
            Exec("DELETE FROM t_sys_mailmsg_info WHERE msg_id IN (SELECT msg_id FROM t_sys_mailmsg_branch WHERE branch_no LIKE 'D13%')");
            Exec("DELETE FROM t_sys_mailmsg_branch WHERE branch_no LIKE 'D13%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'D13%'");
        }

        private static string[] Items(DataTable dt)
        {
            // Keeps only this test's D13 items, trimmed and sorted, so other rows in the shared
            // database and padding in the stored value don't change the comparison.
            return dt.Rows.Cast<DataRow>().Select(r => r["item_no"].ToString().Trim()).Where(i => i.StartsWith("D13")).OrderBy(i => i).ToArray();
        }

        [Fact]
        public void ItemPackageHoldsTheItemsAndThenOnlyTheItemChangedAfterTheTimeStamp()
        {
            DownloadService service = DownloadHarness.NewService();

            // true asks for the whole package, and the time stamp of 0 is not used to filter it.
            string all = service.GetZipItemInfo(Branch, Pos, true, 0);
            Assert.Equal(new[] { "D13I1", "D13I2" }, Items(DownloadHarness.Open(all)["t_bd_item_info"]));
            // The whole item package is the branch's package that GetMonDataZipInfo hands out.
            Assert.Equal(all, service.GetMonDataZipInfo(Branch));

            // GetMaxTS returns the table's newest time stamp as a digit string. It is parsed to
            // long for the older call and passed as it is to the _New form.
            string ts = service.GetMaxTS("t_bd_item_info");
            // Setting modify_date a day ahead puts D13I2 after the stamp taken above, so it is the
            // only item in the next incremental package.
            Exec("UPDATE t_bd_item_info SET item_name = N'改过的', modify_date = @d WHERE item_no = 'D13I2'", P("@d", DateTime.Now.AddDays(1)));

            DataTable changed = DownloadHarness.Open(service.GetZipItemInfo(Branch, Pos, false, long.Parse(ts)))["t_bd_item_info"];
            Assert.Equal(new[] { "D13I2" }, Items(changed));
            Assert.Equal("改过的", changed.Rows.Cast<DataRow>().Single(r => r["item_no"].ToString() == "D13I2")["item_name"]);

            // The TS form: from the old TS to the table's new TS, the till's previous package deleted.
            string target = service.GetDataTransIniTs(ts, "t_bd_item_info");
            // Stamps are compared as strings here, so the target for the table must sort after the
            // old stamp.
            Assert.True(string.CompareOrdinal(target, ts) > 0);
            string first = service.GetZipItemInfo_New(Branch, Pos, ts, target, "");
            Assert.Equal(new[] { "D13I2" }, Items(DownloadHarness.Open(first)["t_bd_item_info"]));
            // Asking again from the target to itself yields no package, and the name passed last
            // (the till's previous package) is deleted from the zip folder.
            Assert.Equal("", service.GetZipItemInfo_New(Branch, Pos, target, target, first.Substring(32)));
            Assert.False(File.Exists(Path.Combine(DownloadHarness.ZipFold, first.Substring(32))));
            // Once the till is at the newest stamp, GetDataTransIniTs answers with that same
            // stamp.
            Assert.Equal(target, service.GetDataTransIniTs(target, "t_bd_item_info"));
        }

        [Fact]
        public void CheckValuesAndChangeCountsFollowTheItems()
        {
            // Both seeded items get a far-future modify_date and D13I3 is added with none. A stamp
            // just before that date then counts exactly the two dated items.
            Exec("UPDATE t_bd_item_info SET modify_date = @d WHERE item_no LIKE 'D13%'", P("@d", new DateTime(2099, 1, 2)));
            Exec("INSERT INTO t_bd_item_info (item_no, item_name) VALUES ('D13I3', 'D13I3')");
            DownloadService service = DownloadHarness.NewService();

            // Each list entry is a table name and a stamp joined by a comma. The answer is the
            // number of rows changed after the stamp.
            Assert.Equal(2, service.GetAddDownDataNum(Branch, Pos, new System.Collections.ArrayList { "t_bd_item_info,20990101000000000" }));
            // UpdateItemFlag fills in the missing modify_date of D13I3, as the next line checks.
            Assert.True(service.UpdateItemFlag());
            Assert.NotEqual(DBNull.Value, Query("SELECT modify_date FROM t_bd_item_info WHERE item_no = 'D13I3'").Rows[0][0]);

            t_sys_chk_value check = service.GetCheckValue(Branch);
            // The check value counts every item in the table, not only the test's, so it is
            // compared with a full COUNT(*).
            Assert.Equal(Convert.ToInt32(Query("SELECT COUNT(*) FROM t_bd_item_info").Rows[0][0]), check.item_num);
            Assert.Equal(service.GetMaxTS("t_bd_item_info"), check.item_ts);
            // Nothing changed after the table's own newest stamp, so IsCmData reports no changed
            // data.
            Assert.False(service.IsCmData(Branch, Pos, "t_bd_item_info", long.Parse(check.item_ts)));
        }

        [Fact]
        public void PicturesChangedAfterTheTimeStampArePackedAndListed()
        {
            string photo = Path.Combine(DownloadHarness.Root, "Photo");
            Directory.CreateDirectory(photo);
            File.WriteAllText(Path.Combine(photo, "D13old.jpg"), "old");
            // The old picture's write time is set far back while the new one keeps the current
            // time, so the stamp passed below falls between them.
            File.SetLastWriteTime(Path.Combine(photo, "D13old.jpg"), new DateTime(2020, 1, 1));
            File.WriteAllText(Path.Combine(photo, "D13new.jpg"), "new");
            DownloadService service = DownloadHarness.NewService();

            string answer = service.GetDataPic(Branch, Pos, 20250101000000000);

            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(Path.Combine(DownloadHarness.ZipFold, answer.Substring(32))))
            {
                // Only the picture written after the stamp is packed. Other files in Photo are
                // filtered out by the D13 prefix.
                Assert.Equal(new[] { "D13new.jpg" }, zip.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().Select(e => e.Name).Where(n => n.StartsWith("D13")).ToArray());
            }
            // The file list is not limited by time. It names the pictures, old ones included, as
            // comma-separated virtual paths.
            Assert.Contains("~/Photo/D13old.jpg", service.GetFileListByPic().Split(','));
            Directory.Delete(photo, true);
        }

        [Fact]
        public void PricePackageHoldsOnlyTheBranchRowsChangedAfterTheGivenTime()
        {
            // Rows: an older and a newer price for this branch, and a newer one for branch D13C,
            // which no download for D13B may include.
            Exec("INSERT INTO t_bd_branch_price (branch_no, item_no, sale_price, modify_date) VALUES (@b, 'D13I1', 4, @old), (@b, 'D13I2', 4.5, @new), ('D13C', 'D13I1', 3, @new)",
                P("@b", Branch), P("@old", new DateTime(2026, 1, 1)), P("@new", new DateTime(2026, 3, 1)));
            DownloadService service = DownloadHarness.NewService();

            Assert.Equal(new[] { "D13I1", "D13I2" }, Items(DownloadHarness.Open(service.GetZipBranchPrice(Branch, Pos, true, DateTime.MinValue))["t_bd_branch_price"]));
            // An incremental download takes only rows changed after the given time, so D13I1's
            // older row is left out.
            Assert.Equal(new[] { "D13I2" }, Items(DownloadHarness.Open(service.GetZipBranchPrice(Branch, Pos, false, new DateTime(2026, 2, 1)))["t_bd_branch_price"]));
            // When nothing changed after the time, no package is made and the answer is an empty
            // string.
            Assert.Equal("", service.GetZipBranchPrice(Branch, Pos, false, new DateTime(2026, 4, 1)));
        }

        [Fact]
        public void PromotionPackageHoldsTheRunningPlansOfTheBranchAndOfAllBranches()
        {
            // Plans for this branch, for all branches (empty branch_no), for another branch, and
            // one for this branch whose end date has passed.
            Exec("INSERT INTO t_pm_promotion_plan (plan_no, item_no, branch_no, end_date) VALUES ('D13P1', 'D13I1', @b, @future), ('D13P2', 'D13I1', '', @future), " +
                "('D13P3', 'D13I1', 'D13C', @future), ('D13P4', 'D13I1', @b, @past)", P("@b", Branch), P("@future", DateTime.Now.AddDays(10)), P("@past", DateTime.Now.AddDays(-10)));
            DownloadService service = DownloadHarness.NewService();

            DataTable plans = DownloadHarness.Open(service.GetZipPromotionInfo(Branch, Pos, true, 0))["t_pm_promotion_plan"];

            // Only the running plans of this branch and of all branches come back. D13P3 belongs
            // to another branch and D13P4 has ended.
            Assert.Equal(new[] { "D13P1", "D13P2" }, plans.Rows.Cast<DataRow>().Select(r => r["plan_no"].ToString()).Where(p => p.StartsWith("D13")).OrderBy(p => p).ToArray());
        }

        [Fact]
        public void MemberPackageFollowsTheTimeStamps()
        {
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, branch_no, vip_name, modify_date) VALUES ('D13V1', 'D13V1', @b, N'会员一', @d1), ('D13V2', 'D13V2', @b, N'会员二', @d2)",
                P("@b", Branch), P("@d1", new DateTime(2026, 1, 1)), P("@d2", new DateTime(2026, 2, 1)));
            DownloadService service = DownloadHarness.NewService();

            // The _New form takes the start and end stamps as strings. Only D13V2 was changed
            // inside that range, so it is the only member packed.
            DataTable vips = DownloadHarness.Open(service.GetZipVipInfo_New(Branch, Pos, "20260115000000000", "20260201000000000", ""))["t_rm_vip_info"];

            Assert.Equal(new[] { "D13V2" }, vips.Rows.Cast<DataRow>().Select(r => r["card_id"].ToString()).Where(c => c.StartsWith("D13")).ToArray());
        }

        [Fact]
        public void DualScreenAdsOfTheBranchAndOfAllBranchesJoinedWithAmpersands()
        {
            // Ads of type D1 for this branch, for all branches and for branch D13C, each with its
            // own com_no.
            Exec("INSERT INTO t_bd_adver_info (adver_type, branch_no, adver_content, com_no) VALUES ('D1', @b, 'a.jpg', 'D13X'), ('D1', '', 'b.mp4', 'D13Y'), ('D1', 'D13C', 'c.jpg', 'D13Z')",
                P("@b", Branch));
            DownloadService service = DownloadHarness.NewService();

            // The Other forms take the ads of the branch and those for all branches, joined with
            // &, and leave out D13C's.
            Assert.Equal("a.jpg&b.mp4", service.GetBFNameInfoOther("D1", Branch));
            Assert.Equal("D13X&D13Y", service.GetComnoInfoOther("D1", Branch));
            // Without a branch, GetComnoInfo joins the com_no of every ad of the type, D13C's
            // included.
            Assert.Equal("D13X&D13Y&D13Z", service.GetComnoInfo("D1"));
        }

        [Fact]
        public void MailSentToABranchIsInItsMailPackageUntilTheTillHasIt()
        {
            // The mail is written through UploadService for this branch, which creates both the
            // message and its branch link.
            new UploadService().InsertMailMsg("D13主题", "D13内容", Branch);
            DownloadService service = DownloadHarness.NewService();

            DataTable mail = DownloadHarness.Open(service.GetZipMailMsgInfo(Branch, Pos, true, 0))["t_sys_mailmsg_info"];

            Assert.Equal("D13主题", mail.Rows[0]["msg_subject"]);
            long id = Convert.ToInt64(mail.Rows[0]["msg_id"]);
            // Asked for mail after the id the till already holds, the service makes no package and
            // answers with an empty string.
            Assert.Equal("", service.GetZipMailMsgInfo(Branch, Pos, false, id));
            // Another branch gets no package even for a whole download.
            Assert.Equal("", service.GetZipMailMsgInfo("D13C", Pos, true, 0));
        }

        [Fact]
        public void ATableWithoutTimeStampIsRefusedAndAMissingPackageIsAnEmptyAnswer()
        {
            DownloadService service = DownloadHarness.NewService();

            // Only tables with a time stamp are accepted, and any other table name throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => service.GetMaxTS("t_sys_operator"));
            // A name carrying extra SQL text is not a known table, so it is refused with the same
            // exception before any query runs.
            Assert.Throws<ArgumentException>(() => service.IsCmData(Branch, Pos, "t_sys_operator; DROP TABLE t_bd_item_info", 0));
            // A branch with no monthly package, and a file that doesn't exist, both answer with an
            // empty string.
            Assert.Equal("", service.GetMonDataZipInfo("D13C"));
            Assert.Equal("", service.GetBFFilesInfo("D13-none.jpg"));
        }

        [Fact]
        public void BothServicesReflectIntoAServiceDescription()
        {
            // ServiceDescriptionReflector builds a service description from each web service type.
            // A known operation must appear in its first port type, so both classes still reflect
            // as web services.
            foreach (Type type in new[] { typeof(DownloadService), typeof(UploadService) })
            {
                var reflector = new System.Web.Services.Description.ServiceDescriptionReflector();
                reflector.Reflect(type, "http://127.0.0.1:8080/" + type.Name + ".asmx");
                Assert.Contains(reflector.ServiceDescriptions[0].PortTypes[0].Operations.Cast<System.Web.Services.Description.Operation>(),
                    o => o.Name == (type == typeof(DownloadService) ? "GetZipItemInfo" : "UploadSaleData"));
            }
        }
    }
}
