/*
 * Exercises the till endpoints under api/POS end to end against the shared test database. Each
 * test starts from a branch row created in the constructor, calls the endpoints through PosApi and
 * checks both the answers and the rows they leave behind. Every row these tests touch carries the
 * A14 prefix, plus two named system variables, so Cleanup can remove them before and after each
 * test. The tests run in the "Site" collection, which in xUnit keeps them from running in parallel
 * with other classes of that collection over the same database.
 */
using System;
using System.Data;
using JalviNo.CalteNo.Application.Core;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.PosInit;
using JalviNo.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosApi
{
    /// <summary>
    /// POSController.cs through api/POS: till registration and flow numbers, start-up settings and state, the branch's own
    /// function keys posted in the binary format and read back.
    /// </summary>
    [Collection("Site")]
    public class PosControllerTests : IDisposable
    {
        /// <summary>
        /// Every branch, till and key row here starts with A14, so the LIKE 'A14%' deletes in
        /// Cleanup catch all of them.
        /// </summary>
        private const string Branch = "A14B1";
        /// <summary>
        /// The first test expects CheckPosInfo to store only the trailing 12 characters of this
        /// 44-character value as pos_mac.
        /// </summary>
        private const string Mac = "0123456789ABCDEF0123456789ABCDEF00155D0A1414";

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. Cleanup comes
        /// first so rows left by an interrupted run cannot collide with the inserts. The branch row
        /// is needed because CheckPosInfo refuses an unknown branch, as
        /// AShortMacOrAnUnknownBranchIsRefused shows.
        /// </summary>
        public PosControllerTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES (@b, N'A14门店')", P("@b", Branch));
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        /// <summary>
        /// Only the two system variables that the tests insert are deleted. They are inserted with
        /// a plain INSERT, so a row left over from an earlier run would break that insert.
        /// </summary>
        private static void Cleanup()
        {
            Exec("DELETE FROM t_sys_pos_status WHERE branch_no LIKE 'A14%'");
            Exec("DELETE FROM t_rm_function_diy WHERE branch_no LIKE 'A14%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'A14%'");
            Exec("DELETE FROM t_sys_system WHERE sys_var_id IN ('pos_upgrade_manage_func', 'hs_adjust_diff')");
        }

        [Fact]
        public void ATillIsRegisteredThenCountsItsFlowNumbersAndGetsItsStartUpSettings()
        {
            // Registration answers Data 1. The stored MAC is then checked against the tail of Mac,
            // after trimming, since the column may pad it.
            var check = PosApi.Post<Result<long>>("CheckPosInfo?branchNo=" + Branch + "&posId=A1401&posMac=" + Mac + "&hddSn=HDD14");
            Assert.True(check.Success, check.Message);
            Assert.Equal(1, check.Data);
            Assert.Equal("00155D0A1414", Query("SELECT pos_mac FROM t_sys_pos_status WHERE pos_id = 'A1401'").Rows[0][0].ToString().Trim());

            // The first flow number asked for on a freshly registered till is 1.
            Assert.Equal(1, PosApi.Post<Result<int>>("GetFlowNoByMax?branch_no=" + Branch + "&pos_id=A1401").Data);

            // hs_adjust_diff is echoed back as "3". hs_adjust_diff_qty has no row, so the expected
            // answer for it is "0".
            Exec("INSERT INTO t_sys_system (sys_var_id, sys_var_value) VALUES ('hs_adjust_diff', '3')");
            var request = new InitSettingInfoRequest
            {
                PoseVerson = new PosVersionRequest { FileName = "A14Pos.exe" },
                UpdateVersion = new PosVersionRequest { FileName = "A14Update.exe", IsSupportedFramework4 = true },
                MaxFlowNo = new MaxFlowNoRequest { branch_no = Branch, pos_id = "A1401" }
            };
            // MaxFlowId is "2" because GetFlowNoByMax already answered 1 for the same till, so
            // each request moves the count on by one.
            var init = PosApi.Post<ResponseDto<InitSettingInfo>>("GetInitSettingInfo", request).Result;
            Assert.Equal("2", init.MaxFlowId);
            Assert.Equal("3", init.hs_adjust_diff);
            Assert.Equal("0", init.hs_adjust_diff_qty);
            Assert.Equal("19000101", init.ServerPosVersion);
        }

        [Fact]
        public void AShortMacOrAnUnknownBranchIsRefused()
        {
            // A 12-character MAC is refused with Data -1 and the MAC error message, while the
            // 44-character form is accepted.
            var shortMac = PosApi.Post<Result<long>>("CheckPosInfo?branchNo=" + Branch + "&posId=A1402&posMac=00155D0A1414&hddSn=");
            Assert.False(shortMac.Success);
            Assert.Equal(-1, shortMac.Data);
            Assert.Equal("POS机[A1402]，MAC地址有误，请检查！", shortMac.Message);

            // A branch with no t_bd_branch_info row is refused even with a valid MAC.
            var unknown = PosApi.Post<Result<long>>("CheckPosInfo?branchNo=A14XX&posId=A1402&posMac=" + Mac + "&hddSn=");
            Assert.False(unknown.Success);
            Assert.Equal("门店[A14XX]不存在！", unknown.Message);
        }

        [Fact]
        public void TheStartUpCheckAnswersTheTillsReleaseStateOnlyWhenUpgradeManagementIsOn()
        {
            // Registering the till creates its t_sys_pos_status row, which the next statement
            // needs in order to set gray_status.
            PosApi.Post<Result<long>>("CheckPosInfo?branchNo=" + Branch + "&posId=A1403&posMac=" + Mac + "&hddSn=");
            Exec("UPDATE t_sys_pos_status SET gray_status = '2' WHERE pos_id = 'A1403'");

            // Without the upgrade-management setting the answer is "0", even though gray_status is
            // '2'.
            Assert.Equal("0", (string)JObject.Parse(PosApi.Post("TestStartupConnection?branchNo=" + Branch + "&posId=A1403"))["Result"]);

            // Once this setting row exists, the same call answers the till's gray_status "2".
            Exec("INSERT INTO t_sys_system (sys_var_id, sys_var_value) VALUES ('pos_upgrade_manage_func', '1|0')");
            Assert.Equal("2", (string)JObject.Parse(PosApi.Post("TestStartupConnection?branchNo=" + Branch + "&posId=A1403"))["Result"]);
        }

        [Fact]
        public void TheBranchsOwnKeysArePostedInTheBinaryFormatAndReadBack()
        {
            // The columns are untyped (string) and there is no branch_no column. The server fills
            // the branch in from the query string, as the read-back check on branch_no shows.
            var keys = new DataTable("t_rm_function_diy");
            foreach (string c in new[] { "flow_id", "func_id", "func_name", "pos_key", "flag", "memo", "type" })
            {
                keys.Columns.Add(c);
            }
            keys.Rows.Add("1", "F14", "A14挂单", "F5", "1", "", "0");
            keys.Rows.Add("2", "F15", "A14取单", "F6", "1", "", "0");

            Assert.True(PosApi.Post<ResponseDto<bool>>("UploadDiyKeys?branchNo=" + Branch, keys).success);
            // A second upload replaces the branch's keys.
            keys.Rows.RemoveAt(1);
            Assert.True(PosApi.Post<ResponseDto<bool>>("UploadDiyKeys?branchNo=" + Branch, keys).success);

            // After two uploads only the single remaining row comes back, in a table still named
            // t_rm_function_diy.
            DataTable read = PosApi.PostBinary<DataTable>("GetDiyKeys?branchNo=" + Branch);
            Assert.Equal("t_rm_function_diy", read.TableName);
            Assert.Single(read.Rows);
            Assert.Equal("A14挂单", read.Rows[0]["func_name"].ToString());
            Assert.Equal(Branch, read.Rows[0]["branch_no"].ToString().Trim());

            // Posting with no table at all fails with the empty-DataTable message instead of
            // clearing the keys.
            var empty = PosApi.Post<ResponseDto<bool>>("UploadDiyKeys?branchNo=" + Branch);
            Assert.False(empty.success);
            Assert.Equal("传入的DataTable为空", empty.message);
        }

        [Fact]
        public void EachTracedCallIsLoggedWithItsCategory()
        {
            // The log file is named after the current day under BaseDirectory/Log.
            string log = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log");
            // Recording the length first lets the check below read only the bytes that this call
            // appends. If the file does not exist yet, the whole file is read.
            long before = System.IO.File.Exists(log) ? new System.IO.FileInfo(log).Length : 0;

            // A14NONE has no till row, but the call is still traced.
            PosApi.Post<Result<int>>("GetFlowNoByMax?branch_no=" + Branch + "&pos_id=A14NONE");

            byte[] all = System.IO.File.ReadAllBytes(log);
            string written = System.Text.Encoding.UTF8.GetString(all, (int)before, all.Length - (int)before);
            // The appended text must hold a DEBUG line with the category [Other], the action name
            // and its duration in milliseconds.
            Assert.Matches(@"DEBUG \[Other\] GetFlowNoByMax \d+ms", written);
        }
    }
}
