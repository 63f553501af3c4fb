/*
 * Tests the till binding and incremental upgrade endpoints under api/POS. The binding test
 * registers a till and then rebinds its MAC and disk. The upgrade test writes two files into
 * BaseDirectory/POS/TempPos and checks that a till on an old version gets both of them. It also
 * checks that the same till, once on the server's version, gets nothing more. Cleanup removes the
 * till rows, the per-till file records and those two files, before and after each test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.eShop.PosModel;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosApi
{
    /// <summary>
    /// POSController.Upgrade.cs through api/POS: a till's MAC binding, and the incremental upgrade files under ~/POS/TempPos
    /// that a till fetches once per version.
    /// </summary>
    [Collection("Site")]
    public class PosTerminalApiTests : IDisposable
    {
        private const string Branch = "A14B2";
        /// <summary>
        /// The files that a till is offered are taken from this folder under the test's base
        /// directory.
        /// </summary>
        private static readonly string TempPos = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "POS", "TempPos");

        public PosTerminalApiTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES (@b, N'A14门店2')", P("@b", Branch));
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            Exec("DELETE FROM t_sys_pos_status WHERE branch_no LIKE 'A14%'");
            // t_sys_temp_file records which files a till has already fetched. Clearing it lets the
            // upgrade test start with nothing fetched.
            Exec("DELETE FROM t_sys_temp_file WHERE pos_id LIKE 'A14%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no = @b", P("@b", Branch));
            foreach (string f in new[] { "A14a.dll", "A14b.dll" })
            {
                File.Delete(Path.Combine(TempPos, f));
            }
        }

        [Fact]
        public void ATillsMacAndDiskAreBoundAndReadBack()
        {
            // The till is registered first with the 44-character MAC form so that a
            // t_sys_pos_status row exists to update.
            PosApi.Post<Result<long>>("CheckPosInfo?branchNo=" + Branch + "&posId=A1411&posMac=0123456789ABCDEF0123456789ABCDEF00155D0A1411&hddSn=");

            // UpdatePosMac accepts the 12-character form and also stores the disk serial.
            Result<bool> bound = PosApi.Post<Result<bool>>("UpdatePosMac?branchNo=" + Branch + "&posId=A1411&posMac=00155D0A1412&hddSn=HDD1411");
            Assert.True(bound.Data);
            DataTable mac = PosApi.PostBinary<DataTable>("GetMacAddr?branchNo=" + Branch + "&posId=A1411&macAddr=");
            Assert.Equal("00155D0A1412", mac.Rows[0]["pos_mac"].ToString().Trim());
            Assert.Equal("HDD1411", Query("SELECT hdd_sn FROM t_sys_pos_status WHERE pos_id = 'A1411'").Rows[0][0].ToString());

            // A 6-character MAC is refused with the same MAC error message that CheckPosInfo uses.
            Result<bool> shortMac = PosApi.Post<Result<bool>>("UpdatePosMac?branchNo=" + Branch + "&posId=A1411&posMac=00155D&hddSn=");
            Assert.False(shortMac.Success);
            Assert.Equal("POS机[A1411]，MAC地址有误，请检查！", shortMac.Message);

            // A till that was never registered answers Data false.
            Result<bool> unknown = PosApi.Post<Result<bool>>("UpdatePosMac?branchNo=" + Branch + "&posId=A1419&posMac=00155D0A1419&posHostIp=127.0.0.1&posHostName=h");
            Assert.False(unknown.Data);
        }

        [Fact]
        public void TheUpgradeFilesATillLacksAreZippedOnceForItsVersion()
        {
            Directory.CreateDirectory(TempPos);
            File.WriteAllText(Path.Combine(TempPos, "A14a.dll"), "a14");
            File.WriteAllText(Path.Combine(TempPos, "A14b.dll"), "b14b");
            // At version 14 the till lacks the new files.
            Assert.True(PosApi.Post<bool>("IsExistDifferFiles?pos_id=A1412&currentVersion=14"));

            var first = PosApi.Post<QueryResponseDto<UpdateFile>>("GetPosTempFileLists?isFramework4=false&currentVersion=14&fileName=A14Pos.exe&pos_id=A1412");
            // The names are sorted because the order of the list is not what is being checked.
            Assert.Equal(new[] { "A14a.dll", "A14b.dll" }, first.Result.ConvertAll(f => f.Name).OrderBy(n => n).ToArray());
            // The message decodes to bytes beginning with 'P', the first byte of a zip archive's
            // signature.
            Assert.Equal((byte)'P', Convert.FromBase64String(first.message)[0]);

            // The files are recorded under the server's version (19000101: no POS program under ~/POS/POSUpdate), which
            // the till runs after upgrading.
            Assert.Equal("19000101", first.Result[0].LastVer);
            // Asking again at the recorded version, for the same till, yields no files.
            var again = PosApi.Post<QueryResponseDto<UpdateFile>>("GetPosTempFileLists?isFramework4=false&currentVersion=19000101&fileName=A14Pos.exe&pos_id=A1412");
            Assert.Empty(again.Result);
            Assert.False(PosApi.Post<bool>("IsExistDifferFiles?pos_id=A1412&currentVersion=19000101"));
        }
    }
}
