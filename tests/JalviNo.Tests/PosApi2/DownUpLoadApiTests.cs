/*
 * Tests two controllers that the till uses to sync data, DownLoad and UpLoad, each reached with
 * PostTo. DownLoadApiTests packs system settings into a zip under webservice/zip, records a till's
 * breakpoint timestamp and lists branch groups. UpLoadApiTests posts a DataSet of sale tables and
 * counts the rows that land in each target table. Every row and zip file uses the Q15 prefix, so
 * each class's Cleanup can remove them before and after each test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using EVMETOR.ISHOP4.MODEL;
using ICSharpCode.SharpZipLib.Zip;
using JalviNo.CalteNo.Common;
using JalviNo.Tests.PosApi;
using JalviNo.Tests.Site;
using Newtonsoft.Json;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosApi2
{
    /// <summary>
    /// DownLoadController through api/DownLoad: the system-settings package, a till's breakpoint, the branch groups.
    /// </summary>
    [Collection("Site")]
    public class DownLoadApiTests : IDisposable
    {
        /// <summary>
        /// The settings packages are written to this folder, and Cleanup deletes the Q15 ones from
        /// it.
        /// </summary>
        private static readonly string ZipFold = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "webservice", "zip");

        public DownLoadApiTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            Exec("DELETE FROM t_sys_system WHERE sys_var_id LIKE 'Q15%'");
            Exec("DELETE FROM t_sys_pos_breakpoint WHERE branch_no LIKE 'Q15%'");
            Exec("DELETE FROM t_bd_branch_group_info WHERE branch_no LIKE 'Q15%'");
            // The folder may not exist before the first package is built, so it is checked before
            // listing files.
            if (Directory.Exists(ZipFold))
            {
                foreach (string f in Directory.GetFiles(ZipFold, "Q15*"))
                {
                    File.Delete(f);
                }
            }
        }

        [Fact]
        public void TheSettingsPackageHoldsTheSystemValuesAndTheBreakpointIsKept()
        {
            Exec("INSERT INTO t_sys_system (sys_var_id, sys_var_value) VALUES ('Q15_VAR', N'Q15值')");
            // The JSON answer is a string: 32 characters of MD5 of the zip file, followed by the
            // file name.
            string answer = JsonConvert.DeserializeObject<string>(PosApi.PosApi.PostTo("DownLoad", "GetPosSysSettingValue?branchNo=Q15B1&posId=Q1501&oldTS=&targetTS=20261213000000000&deleteZipFileName="));
            Assert.True(answer.Length > 32, answer);
            string path = Path.Combine(ZipFold, answer.Substring(32));
            // The hash prefix must equal the MD5 of the file that was written.
            Assert.Equal(FileOper.GetFileMD5(path), answer.Substring(0, 32));
            var dt = new DataTable();
            using (var zip = new ZipFile(path))
            using (Stream s = zip.GetInputStream(zip.GetEntry("t_sys_system.xml")))
            {
                // Each table in the package is an XML entry that DataTable.ReadXml can load.
                // t_sys_system.xml must hold the variable inserted above.
                dt.ReadXml(s);
            }
            Assert.Single(dt.Select("sys_var_id = 'Q15_VAR' AND sys_var_value = 'Q15值'"));

            PosApi.PosApi.PostTo("DownLoad", "SetPosBreakPointTS?branchNo=Q15B1&posId=Q1501&sys_var_id=syssetting&targetTS=20261213000000000");
            // Setting the breakpoint twice for the same till leaves a single row holding the later
            // timestamp, not two rows.
            PosApi.PosApi.PostTo("DownLoad", "SetPosBreakPointTS?branchNo=Q15B1&posId=Q1501&sys_var_id=syssetting&targetTS=20261214000000000");
            DataTable bp = Query("SELECT ts FROM t_sys_pos_breakpoint WHERE branch_no = 'Q15B1' AND pos_id = 'Q1501'");
            Assert.Equal("20261214000000000", Assert.Single(bp.Rows.Cast<DataRow>()).ItemArray[0].ToString());
        }

        [Fact]
        public void ABranchGetsOnlyItsOwnGroups()
        {
            // Two groups on two branches. Only Q15B1's group may come back.
            Exec("INSERT INTO t_bd_branch_group_info (group_no, group_name, branch_no) VALUES ('Q15G1', N'Q15组1', 'Q15B1'), ('Q15G2', N'Q15组2', 'Q15B2')");
            List<t_bd_branch_group_info> groups = JsonConvert.DeserializeObject<List<t_bd_branch_group_info>>(PosApi.PosApi.PostTo("DownLoad", "GetBranchGroupInfo?branchNo=Q15B1"));
            Assert.Equal("Q15G1", Assert.Single(groups).group_no);
        }
    }
}

namespace JalviNo.Tests.PosApi2
{
    /// <summary>
    /// UpLoadController through api/UpLoad: a till's sale flow with its payment and its optional tables.
    /// </summary>
    [Collection("Site")]
    public class UpLoadApiTests : IDisposable
    {
        private const string Branch = "Q15U";

        public UpLoadApiTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            // Each table that an upload can write to is cleared for this branch.
            foreach (string table in new[] { "t_rm_saleflow", "t_rm_payflow", "t_rm_lottery_flow", "t_rm_lottery_loss" })
            {
                Exec("DELETE FROM " + table + " WHERE branch_no = @b", P("@b", Branch));
            }
        }

        /// <summary>
        /// Builds a named table whose columns are untyped, so each value is stored as a string. The
        /// table name decides which server table the rows go to.
        /// </summary>
        private static DataTable Table(string name, string[] columns, params object[][] rows)
        {
            var dt = new DataTable(name);
            foreach (string c in columns)
            {
                dt.Columns.Add(c);
            }
            foreach (object[] row in rows)
            {
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>
        /// Counts the rows of the given table that belong to this branch and flow Q15F1.
        /// </summary>
        private static int Count(string table)
        {
            return Convert.ToInt32(Query("SELECT COUNT(*) FROM " + table + " WHERE branch_no = @b AND flow_no = 'Q15F1'", P("@b", Branch)).Rows[0][0]);
        }

        [Fact]
        public void ASaleFlowPostedWithItsPaymentAndLotteryLossLandsInTheirTables()
        {
            var ds = new DataSet();
            string[] sale = { "flow_id", "branch_no", "pos_id", "flow_no", "item_no", "sale_qnty", "sale_money", "sell_way" };
            // Two sale lines with the same flow number, so two t_rm_saleflow rows are expected.
            ds.Tables.Add(Table("SaleFlow", sale, new object[] { 1, Branch, "Q1501", "Q15F1", "Q15I1", 2, 10, "A" }, new object[] { 2, Branch, "Q1501", "Q15F1", "Q15I2", 1, 3, "A" }));
            ds.Tables.Add(Table("PayFlow", new[] { "branch_no", "flow_no", "pay_way", "sale_amount", "sell_way" }, new object[] { Branch, "Q15F1", "RMB", 13, "A" }));
            ds.Tables.Add(Table("LotteryLoss", new[] { "branch_no", "flow_no", "lottery_no", "prize_amt" }, new object[] { Branch, "Q15F1", "Q28L1", 5 }));
            // A member-account table has no table of its own here: it is written nowhere.
            ds.Tables.Add(Table("VipAcc", new[] { "branch_no", "flow_no" }, new object[] { Branch, "Q15F1" }));

            // The answer is a JSON bool for the whole DataSet.
            Assert.True(JsonConvert.DeserializeObject<bool>(PosApi.PosApi.PostTo("UpLoad", "UploadSaleData", ds)));

            Assert.Equal(2, Count("t_rm_saleflow"));
            Assert.Equal(1, Count("t_rm_payflow"));
            Assert.Equal(1, Count("t_rm_lottery_loss"));
            // Nothing was posted as a lottery flow, so t_rm_lottery_flow stays empty while the
            // lottery loss is written.
            Assert.Equal(0, Count("t_rm_lottery_flow"));
        }
    }
}
