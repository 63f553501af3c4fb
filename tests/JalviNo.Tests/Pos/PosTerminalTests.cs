/*
 * Exercises PosService the way a till uses it, against a test branch P7B1. All its rows use keys
 * starting with "P7", so Cleanup can delete them before and after each test. The cases cover
 * registering a till, binding a MAC, round-tripping settings and key tables, flow numbers and
 * server time. The class belongs to the "Site" xUnit collection, so it does not run in parallel
 * with the other classes in that collection.
 */
using System;
using System.Data;
using System.Linq;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Pos
{
    /// <summary>
    /// PosService as a till calls it: registration and MAC binding, settings and keys, flow numbers, server time.
    /// </summary>
    [Collection("Site")]
    public class PosTerminalTests : IDisposable
    {
        /// <summary>
        /// The test branch number. It starts with "P7" so that Cleanup's LIKE 'P7%' filters catch
        /// it.
        /// </summary>
        private const string Branch = "P7B1";
        // A till sends a 32-character machine code followed by its MAC (CheckPosInfo keeps the part from 32 on).
        private const string Guid32 = "0123456789ABCDEF0123456789ABCDEF";
        /// <summary>
        /// A 12-character MAC, which is also shorter than the 32-character machine code, so on its
        /// own it fails CheckPosInfo's length check.
        /// </summary>
        private const string Mac = "00155D0A0B0C";

        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts from an empty P7 state
        /// plus the branch row.
        /// </summary>
        public PosTerminalTests()
        {
            SiteHarness.NoRequest();
            // Clears leftovers from a run that stopped before Dispose, so that the branch insert
            // below does not collide with an existing row.
            Cleanup();
            // CheckPosInfo refuses a branch with no row in t_bd_branch_info, so the branch has to
            // exist before any till registers.
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES (@b, N'POS测试门店')", P("@b", Branch));
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        /// <summary>
        /// Deletes the till, setting and key rows first and the branch row last.
        /// </summary>
        private static void Cleanup()
        {
            Exec("DELETE FROM t_sys_pos_status WHERE branch_no LIKE 'P7%'");
            Exec("DELETE FROM t_sys_pos_setting WHERE branch_no LIKE 'P7%'");
            Exec("DELETE FROM t_rm_function WHERE branch_no LIKE 'P7%'");
            Exec("DELETE FROM t_sys_plukey WHERE branch_no LIKE 'P7%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'P7%'");
        }

        [Fact]
        public void RegisteringATillAndReadingItBack()
        {
            var service = new PosService();
            string msg = string.Empty;

            // Passes the machine code followed by the MAC. A count of 1 with an empty message
            // means the till is registered.
            long count = service.CheckPosInfo(Branch, "P701", Guid32 + Mac, ref msg);

            Assert.Equal(string.Empty, msg);
            Assert.Equal(1, count);
            // An empty MAC argument reads the till's row back without filtering on a MAC.
            DataTable mac = service.GetMacAddr(Branch, "P701", "");
            Assert.Equal(Mac, mac.Rows[0]["pos_mac"].ToString().Trim());
            Assert.Contains(service.GetPosList().Rows.Cast<DataRow>(), r => r["pos_id"].ToString().Trim() == "P701");
            DataSet ds = service.GetBranchPosList();
            Assert.Contains(ds.Tables["GetBranchList"].Rows.Cast<DataRow>(), r => r["branch_no"].ToString().Trim() == Branch);
            // The same till with the same MAC checks in again without a second registration.
            Assert.Equal(1, service.CheckPosInfo(Branch, "P701", Guid32 + Mac, ref msg));
        }

        [Fact]
        public void CheckPosInfoRefusesAShortMacAnUnknownBranchAndAMacOfAnotherTill()
        {
            var service = new PosService();
            string msg = string.Empty;

            // Passing only the 12-character MAC, without the 32-character prefix, fails the length
            // check and returns 0.
            Assert.Equal(0, service.CheckPosInfo(Branch, "P701", Mac, ref msg));
            Assert.Equal("POS机[P701]，MAC地址有误，请检查！", msg);

            msg = string.Empty;
            // P7XX has no branch row, so registration fails before any MAC check.
            Assert.Equal(0, service.CheckPosInfo("P7XX", "P709", Guid32 + Mac, ref msg));
            Assert.Equal("门店[P7XX]不存在！", msg);

            msg = string.Empty;
            service.CheckPosInfo(Branch, "P701", Guid32 + Mac, ref msg);
            // After P701 holds this MAC, registering P702 with the same MAC is refused, and the
            // message names the till already using it.
            Assert.Equal(0, service.CheckPosInfo(Branch, "P702", Guid32 + Mac, ref msg));
            Assert.Contains("已被POS机[P701]使用", msg);
        }

        [Fact]
        public void BindingAMac()
        {
            var service = new PosService();
            string msg = string.Empty;
            service.CheckPosInfo(Branch, "P701", Guid32 + Mac, ref msg);

            // UpdatePosMac takes the bare MAC with no 32-character prefix, together with the host
            // IP and host name to store.
            Assert.True(service.UpdatePosMac(Branch, "P701", "AABBCCDDEEFF", "10.0.0.7", "TILL7"));

            DataTable row = service.GetMacAddr(Branch, "P701", "AABBCCDDEEFF");
            Assert.Equal("10.0.0.7", row.Rows[0]["host_ip"].ToString().Trim());
            // GetOtherPosMac returns the other till that already holds the MAC, here P701 when
            // P702 asks.
            Assert.Equal("P701", service.GetOtherPosMac("P702", "AABBCCDDEEFF"));
            // A till that is not registered in the branch binds nothing; a short MAC is refused by the service.
            Assert.False(service.UpdatePosMac(Branch, "P799", "AABBCCDDEEF0", null, null));
            // A MAC of only four characters makes UpdatePosMac throw, rather than return false,
            // with the same message CheckPosInfo gives.
            var ex = Assert.Throws<Exception>(() => service.UpdatePosMac(Branch, "P701", "AABB", null, null));
            Assert.Equal("POS机[P701]，MAC地址有误，请检查！", ex.Message);
        }

        [Fact]
        public void UploadingAndDownloadingSettings()
        {
            var service = new PosService();
            byte[] ini = System.Text.Encoding.UTF8.GetBytes("[POS]\r\nPrinter=COM1\r\n");

            // The settings are stored as raw bytes and must come back byte for byte.
            Assert.True(service.UploadPosSettings(Branch, "P701", ini, 0));
            Assert.Equal(ini, service.GetPosSettings(Branch, "P701"));
            byte[] second = { 1, 2, 3 };
            // A second upload for the same till replaces the first, so only the new bytes come
            // back.
            Assert.True(service.UploadPosSettings(Branch, "P701", second, 0));
            Assert.Equal(second, service.GetPosSettings(Branch, "P701"));
            // An empty till number is refused and an unknown till downloads nothing.
            Assert.False(service.UploadPosSettings(Branch, "", ini, 0));
            // An unknown till gets an empty byte array, not null, so Assert.Empty can inspect it.
            Assert.Empty(service.GetPosSettings(Branch, "P7NO"));
        }

        [Fact]
        public void UploadingAndDownloadingFunctionAndPluKeys()
        {
            var service = new PosService();
            var funcs = new DataTable();
            foreach (string c in new[] { "func_id", "func_name", "func_udname", "pos_key", "flag", "type", "memo", "is_show" }) funcs.Columns.Add(c);
            funcs.Rows.Add("F01", "现金", "现金", "F1", "1", "0", "", "1");
            funcs.Rows.Add("F02", "会员", "会员卡", "F2", "1", "0", "", "1");

            Assert.True(service.UploadPosFuncKeys(funcs, Branch));
            // Uploading the same table twice still leaves two keys, so an upload replaces the
            // branch's keys instead of appending to them.
            Assert.True(service.UploadPosFuncKeys(funcs, Branch));
            DataTable gotFuncs = service.GetPosFuncKeys(Branch);
            Assert.Equal(2, gotFuncs.Rows.Count);
            // The read-back is expected in upload order, with F02 second carrying its user-defined
            // name.
            Assert.Equal("会员卡", gotFuncs.Rows[1]["func_udname"].ToString());

            var plus = new DataTable();
            foreach (string c in new[] { "item_no", "item_name", "plu_key", "memo" }) plus.Columns.Add(c);
            plus.Rows.Add("I001", "苹果", "K01", "");
            Assert.True(service.UploadPosPluKeys(plus, Branch));
            DataTable gotPlus = service.GetPosPluKeys(Branch);
            Assert.Single(gotPlus.Rows);
            Assert.Equal("K01", gotPlus.Rows[0]["plu_key"].ToString().Trim());

            // A null table is refused with false instead of throwing.
            Assert.False(service.UploadPosFuncKeys(null, Branch));
        }

        [Fact]
        public void AFunctionKeyUploadThatFailsKeepsTheBranchsKeys()
        {
            var service = new PosService();
            var funcs = new DataTable();
            foreach (string c in new[] { "func_id", "func_name", "func_udname", "pos_key", "flag", "type", "memo", "is_show" }) funcs.Columns.Add(c);
            funcs.Rows.Add("F01", "现金", "现金", "F1", "1", "0", "", "1");
            Assert.True(service.UploadPosFuncKeys(funcs, Branch));

            // A second key whose name is longer than the column stops the upload after the first key.
            funcs.Rows.Add("F02", "会员", new string('会', 60), "F2", "1", "0", "", "1");
            // The 60-character func_udname is too long for the column, so the upload fails.
            Assert.False(service.UploadPosFuncKeys(funcs, Branch));
            // A table without is_show stops it before any key is written.
            funcs.Columns.Remove("is_show");
            Assert.False(service.UploadPosFuncKeys(funcs, Branch));

            DataTable kept = service.GetPosFuncKeys(Branch);
            // After both failed uploads the branch must still hold exactly the earlier F01 key, so
            // neither a partial nor an emptied key set remains.
            Assert.Equal(new[] { "F01" }, kept.Rows.Cast<DataRow>().Select(r => r["func_id"].ToString().Trim()).ToArray());
        }

        [Fact]
        public void AFlowNumberThatGrowsAndTheServerTime()
        {
            var service = new PosService();
            string msg = string.Empty;
            service.CheckPosInfo(Branch, "P701", Guid32 + Mac, ref msg);

            // Each call hands out the next flow number for the till, starting at 1 for a newly
            // registered till.
            int first = service.GetFlowNoByMax(Branch, "P701");
            int second = service.GetFlowNoByMax(Branch, "P701");

            Assert.Equal(1, first);
            Assert.Equal(first + 1, second);
            // A till that is not registered gets 0.
            Assert.Equal(0, service.GetFlowNoByMax(Branch, "P7NO"));
            // GetServerTime is compared with the test machine's clock, so the database host and
            // the test must agree to within a minute.
            Assert.True(Math.Abs((service.GetServerTime() - DateTime.Now).TotalMinutes) < 1);
            DataTable time = service.GetDicSerTime();
            Assert.True(Math.Abs((Convert.ToDateTime(time.Rows[0]["ser_time"]) - DateTime.Now).TotalMinutes) < 5);
            Assert.True(service.TestConnection());
        }
    }
}
