/*
 * Drives the shared ReportToolsManager through its export-task cycle. AddExportTask registers a
 * file name, GenerateExcelUsingSXSSF writes the workbook, and the tests poll GetConfigInfo until
 * the task's Status reaches the ExportTaskState they want, because the status may not be final
 * when the call returns. All tests use the one Instance, so the state one call leaves is what the
 * next AddExportTask, AutoCheckExportFinish or CheckFileIsValid sees. Each test uses its own file
 * name so that their entries stay apart. Every export goes to a new temp folder that holds a copy
 * of the template files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Web;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Common.ReportTool;
using NPOI.HSSF.UserModel;
using Xunit;

namespace JalviNo.Tests.Common
{
    public class ReportToolsManagerTests
    {
        /// <summary>
        /// Row type passed as the generic argument of GenerateExcelUsingSXSSF; its properties match
        /// the DataTable columns built in Export, plus rn.
        /// </summary>
        public class SaleRow
        {
            public long rn { get; set; }
            public decimal sale_qnty { get; set; }
            public string branch_no { get; set; }
            public decimal sale_amt { get; set; }
        }

        /// <summary>
        /// One static reference for every test, so task entries set in one test stay in the manager
        /// for the rest of the run.
        /// </summary>
        private static readonly ReportToolsManager Manager = ReportToolsManager.Instance;

        /// <summary>
        /// Runs once, before the first test touches Manager: the reader lambda answers an empty
        /// string for every id, the writer lambda reports true, and the out interval is discarded.
        /// </summary>
        static ReportToolsManagerTests()
        {
            int jsQueryInterval;
            Manager.InitTimeOutParameters((id, def, refresh) => "", (id, value, refresh) => true, out jsQueryInterval);
        }

        private static string ExportDir()
        {
            // The "N" format gives 32 hex digits with no dashes, so each export gets a folder of
            // its own and repeated runs cannot overwrite each other's files.
            string dir = Path.Combine(Path.GetTempPath(), "jalvino-export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Template"));
            // Copies every file from ExportFiles/Template in the build output into the new
            // folder's Template subfolder, so that layout sits beside the export path.
            foreach (var f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportFiles", "Template")))
            {
                File.Copy(f, Path.Combine(dir, "Template", Path.GetFileName(f)));
            }
            return dir;
        }

        private static void WaitFor(string fileName, ExportTaskState state)
        {
            // Polls at most 600 times, 50 ms apart, which is about 30 seconds, and stops early
            // once the status matches; the assert after the loop then shows the last status if it
            // never matched.
            for (int i = 0; i < 600 && Manager.GetConfigInfo(fileName).Status != (int)state; i++)
            {
                Thread.Sleep(50);
            }
            Assert.Equal((int)state, Manager.GetConfigInfo(fileName).Status);
        }

        private static string Export(string fileName)
        {
            string err = null;
            // The task must be registered before generation starts; err becomes the assert message
            // when registration is refused.
            Assert.True(Manager.AddExportTask(fileName, ref err), err);
            string path = Path.Combine(ExportDir(), fileName);
            var table = new DataTable();
            table.Columns.Add("sale_qnty", typeof(decimal));
            table.Columns.Add("branch_no", typeof(string));
            table.Columns.Add("sale_amt", typeof(decimal));
            // Quantities 2 and 3 and amounts 10.5 and 20.25, which give the totals 5 and 30.75
            // that the first test reads back.
            table.Rows.Add(2m, "0001", 10.5m);
            table.Rows.Add(3m, "0002", 20.25m);
            var columns = new List<ExcelColumn>
            {
                new ExcelColumn { title = "门店", field = "branch_no", orderIndex = 0 },
                new ExcelColumn { title = "数量", field = "sale_qnty", orderIndex = 1, groupId = 1 },
                new ExcelColumn { title = "金额", field = "sale_amt", orderIndex = 2, groupId = 1, formatter = "money" },
            };
            var groups = new List<ExcelColumn> { new ExcelColumn { title = "销售", groupId = 1, colspan = 2 } };
            // Turns a value into two decimals plus 元; for example, 20.25m becomes "20.25元".
            var formatters = new Dictionary<string, ExcelColumnFormatter> { { "money", (v, row) => string.Format("{0:0.00}元", v) } };
            // Null expressions for both numeric fields; the first test expects plain column totals
            // in the row after the data.
            var sums = new Dictionary<string, SumExpression> { { "sale_qnty", null }, { "sale_amt", null } };
            Manager.GenerateExcelUsingSXSSF<SaleRow>(null, new Dictionary<string, string> { { "OperName", "tester" } }, columns, formatters,
                new Dictionary<string, string> { { "money", "0.00" } }, path, table.CreateDataReader(), sums, groups);
            WaitFor(fileName, ExportTaskState.Finish);
            return path;
        }

        /// <summary>
        /// Row 1 holds the group header, row 2 the column titles, rows 3–4 the data and row 5 the
        /// totals. The formatted amount comes back as a string cell, but its total stays numeric:
        /// 10.5 + 20.25 = 30.75.
        /// </summary>
        [Fact]
        public void ExportWritesGroupedHeaderFormattedRowsAndTotals()
        {
            string path = Export("SaleReport_20261213_u1.xls");
            using (var file = File.OpenRead(path))
            {
                var sheet = new HSSFWorkbook(file).GetSheetAt(0);
                Assert.Equal("销售", sheet.GetRow(1).GetCell(1).StringCellValue);
                var merged = sheet.GetMergedRegion(0);
                Assert.Equal(1, merged.FirstColumn);
                Assert.Equal(2, merged.LastColumn);
                Assert.Equal(new[] { "门店", "数量", "金额" }, Array.ConvertAll(new[] { 0, 1, 2 }, i => sheet.GetRow(2).GetCell(i).StringCellValue));
                Assert.Equal("0002", sheet.GetRow(4).GetCell(0).StringCellValue);
                Assert.Equal(3d, sheet.GetRow(4).GetCell(1).NumericCellValue);
                Assert.Equal("20.25元", sheet.GetRow(4).GetCell(2).StringCellValue);
                var total = sheet.GetRow(5);
                Assert.Equal(5d, total.GetCell(1).NumericCellValue);
                Assert.Equal(30.75d, total.GetCell(2).NumericCellValue);
            }
        }

        /// <summary>
        /// Walks the refusal rules: a second add is refused while the task runs, a failed task can
        /// be added again, and a finished task is refused while its FileCreatedTime is recent but
        /// accepted once it is 11 seconds old.
        /// </summary>
        [Fact]
        public void RepeatedRequestsAreRefusedUntilTheTaskEndsOrFails()
        {
            string fileName = "StockReport_20261213_u2.xls";
            string err = null;
            Assert.True(Manager.AddExportTask(fileName, ref err));
            Assert.False(Manager.AddExportTask(fileName, ref err));
            Assert.StartsWith("上次操作的报表正在生成", err);

            Manager.SetTaskStuats(fileName, (int)ExportTaskState.Faild);
            Assert.True(Manager.AddExportTask(fileName, ref err));

            Manager.SetTaskStuats(fileName, (int)ExportTaskState.Finish);
            // FileCreatedTime holds DateTime ticks; setting it to now makes the finished file look
            // just made.
            Manager.GetConfigInfo(fileName).FileCreatedTime = DateTime.Now.Ticks;
            Assert.False(Manager.AddExportTask(fileName, ref err));
            Assert.StartsWith("操作太频繁", err);

            Manager.GetConfigInfo(fileName).FileCreatedTime = DateTime.Now.AddSeconds(-11).Ticks;
            Assert.True(Manager.AddExportTask(fileName, ref err));
        }

        [Fact]
        public void FinishedExportIsReportedOnceThenReplacedAndRenamed()
        {
            string path = Export("PayReport_20261213_u3.xls");
            string fileName = Path.GetFileName(path);
            string othersFile = Path.GetFileName(Export("PayReport_20261213_u4.xls"));
            var cookie = new HttpCookie("ToDoExport", HttpUtility.UrlEncode(othersFile + "," + fileName));
            // AutoCheckExportFinish reads the cookie from HttpContext.Current, so a context with a
            // fake request must be in place first.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            HttpContext.Current.Request.Cookies.Add(cookie);
            JalviNo.Tests.Site.SiteHarness.LogIn("u3");

            Assert.Equal("," + fileName, Manager.AutoCheckExportFinish());
            Assert.Equal((int)ExportTaskState.Finish, Manager.GetConfigInfo(othersFile).Status);
            Assert.Equal("", Manager.AutoCheckExportFinish());

            string err = null;
            Manager.GetConfigInfo(fileName).FileCreatedTime = DateTime.Now.AddSeconds(-11).Ticks;
            // Re-adding the task after the 11-second gap removes the earlier file at path.
            Assert.True(Manager.AddExportTask(fileName, ref err));
            Assert.False(File.Exists(path));

            // Given 70000, ChangeFileExt returns the name with .xlsx in place of .xls; afterwards
            // only the new name passes CheckFileIsValid.
            string renamed = Manager.ChangeFileExt(fileName, 70000);
            Assert.Equal("PayReport_20261213_u3.xlsx", renamed);
            Assert.False(Manager.CheckFileIsValid(fileName));
            Assert.True(Manager.CheckFileIsValid(renamed));
        }
    }
}
