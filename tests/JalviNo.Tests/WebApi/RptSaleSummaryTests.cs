/*
 * Checks the store sales summary reports (by month, day, class, supplier, seller and member type)
 * against seven sale lines that the static constructor seeds once for the class. Each test first
 * sets the login through ApiLogin.As, because the controllers take the branch and scope from it.
 * It then builds the request with Args, which sets the range to the first quarter and appends
 * paging, sorting or filter fields. Store W601 nets 85 over three months, while the W602 and W603
 * lines appear only under the wider scopes. The last test runs an export and polls until the file
 * is finished before reading it back with NPOI.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using JalviNo.CalteNo.Common.ReportTool;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.WebApi;
using JalviNo.CalteNo.WebApi.Rpt;
using NPOI.HSSF.UserModel;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.WebApi
{
    /// <summary>
    /// 销售汇总分析：门店 W601 的流水（1月两笔销售一笔退货，2、3月各一笔），别店 W602 的流水不应算进 W601 的报表；
    /// W603 以 W601 为店头（加盟）。
    /// </summary>
    // The login context is the process's own outside a web request: these run one at a time with the site's tests.
    [Collection("Site")]
    public class RptSaleSummaryTests
    {
        /// <summary>
        /// Runs once before the first test of the class. The deletes by the W60 and W6 prefixes
        /// come first so that a rerun against the same database starts from the same rows instead
        /// of doubling the sums.
        /// </summary>
        static RptSaleSummaryTests()
        {
            Exec(@"DELETE FROM t_rm_saleflow WHERE branch_no LIKE 'W60%'; DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'W60%';
                   DELETE FROM t_bd_item_info WHERE item_no LIKE 'W6%'; DELETE FROM t_bd_item_cls WHERE item_clsno LIKE 'W6%';
                   DELETE FROM t_bd_supcust_info WHERE supcust_no LIKE 'W6%'; DELETE FROM t_rm_saleman WHERE sale_id LIKE 'W6%';
                   DELETE FROM t_rm_vip_info WHERE card_id LIKE 'W6%'; DELETE FROM t_rm_vip_type WHERE type_id LIKE 'W6%'");
            // W601 is its own header and W603 names W601 as its header, so a franchise-scope login
            // at W601 sees both; W602 has an empty header. The area codes put W601 alone in W6Z
            // and put W602 with W603 in W6Y, which the area-operator case relies on.
            Exec(@"INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type, branch_header) VALUES ('W601', N'一店', '1', 'W601');
                   UPDATE t_bd_branch_info SET area_no = 'W6Z' WHERE branch_no = 'W601';
                   INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type, branch_header) VALUES ('W602', N'二店', '2', '');
                   INSERT INTO t_bd_branch_info (branch_no, branch_name, trade_type, branch_header) VALUES ('W603', N'加盟店', '2', 'W601');
                   UPDATE t_bd_branch_info SET area_no = 'W6Y' WHERE branch_no IN ('W602', 'W603');
                   INSERT INTO t_bd_item_cls (item_clsno, item_clsname) VALUES ('W6A', N'饮料');
                   INSERT INTO t_bd_item_cls (item_clsno, item_clsname) VALUES ('W6B', N'零食');
                   INSERT INTO t_bd_supcust_info (supcust_no, sup_name) VALUES ('W6S', N'甲供应商');
                   INSERT INTO t_bd_item_info (item_no, item_name, item_clsno, main_supcust) VALUES ('W61', N'可乐', 'W6A', 'W6S');
                   INSERT INTO t_bd_item_info (item_no, item_name, item_clsno, main_supcust) VALUES ('W62', N'薯片', 'W6B', 'W6S');
                   INSERT INTO t_rm_saleman (sale_id, sale_status, sale_name) VALUES ('W6M', '0', N'小王');
                   INSERT INTO t_rm_vip_type (type_id, type_name) VALUES ('W6T', N'金卡');
                   INSERT INTO t_rm_vip_info (card_id, card_no, card_type) VALUES ('W6C', 'W6C', 'W6T')");
            const string sale = @"INSERT INTO t_rm_saleflow (flow_no, branch_no, item_no, sale_qnty, sale_money, sell_way, oper_id, sale_man, card_id, oper_date)
                                  VALUES (@flow, @branch, @item, @qnty, @money, @way, '1001', @man, @card, @date)";
            // The lambda takes date before card before salesman, which is not the column order of
            // the insert. card is typed object so that DBNull.Value can be passed for sales
            // without a member, while an absent salesman is an empty string.
            Action<string, string, string, decimal, decimal, string, string, object, string> add = (flow, branch, item, qnty, money, way, date, card, man) =>
                Exec(sale, P("@flow", flow), P("@branch", branch), P("@item", item), P("@qnty", qnty), P("@money", money), P("@way", way),
                    P("@man", man), P("@card", card), P("@date", DateTime.Parse(date)));
            // W6F1 is one bill with two lines (10 + 6, quantity 3) on the member card, so
            // January's bill count is 1. W6F2 has sell_way B and is a return of 5, so January nets
            // 16 − 5 = 11 and quantity 3 − 1 = 2.
            add("W6F1", "W601", "W61", 2, 10, "A", "2026-01-05 10:00", "W6C", "W6M");
            add("W6F1", "W601", "W62", 1, 6, "A", "2026-01-05 10:00", "W6C", "W6M");
            add("W6F2", "W601", "W61", 1, 5, "B", "2026-01-20 11:00", DBNull.Value, "W6M");
            // February and March add 24 and 50 with no salesman, giving W601 a net of 11 + 24 + 50
            // = 85 and a quantity of 2 + 4 + 10 = 16.
            add("W6F3", "W601", "W62", 4, 24, "A", "2026-02-03 09:00", DBNull.Value, "");
            add("W6F4", "W601", "W61", 10, 50, "A", "2026-03-15 18:00", DBNull.Value, "");
            // W602 and W603 sell only in January; W601's own-store reports must leave both out,
            // while the franchise and area scopes take them in.
            add("W6F5", "W602", "W61", 100, 500, "A", "2026-01-06 12:00", DBNull.Value, "");
            add("W6F6", "W603", "W61", 3, 15, "A", "2026-01-07 12:00", DBNull.Value, "");
        }

        /// <summary>
        /// Builds the request as relaxed JSON that Json.NET accepts (unquoted names, single
        /// quotes). extra is pasted before the closing brace, so it must start with a comma. The
        /// franchise test passes a second end_date and relies on the later value being the one
        /// used.
        /// </summary>
        private static JObject Args(string extra = "")
        {
            return JObject.Parse("{gridFlag:'g', start_date:'2026-01-01', end_date:'2026-03-31'" + extra + "}");
        }

        [Fact]
        public void MonthReportPagesRowsWithTotalsAndCountOfTheStoreAlone()
        {
            // rows:2 pages the three months two at a time. total still counts all three, and the
            // footer sums every month rather than only the page: 85, not the page's 11 + 24 = 35.
            ApiLogin.As("W6op1", "W601", "3");
            var result = new RptSaleSummaryMonthAnalyzeController().Query(Args(", rows:2, page:1"));

            Assert.True(result.success, result.message);
            Assert.Equal(3, result.total);
            Assert.Equal(new[] { "2026-01", "2026-02" }, result.rows.Select(r => r.month_desc).ToArray());
            var jan = result.rows[0];
            // January's sales are 10 + 6 = 16, the return of 5 is kept apart as ret_amt, and
            // real_amt is their difference. The bill count is 1 because W6F1's two lines form one
            // bill and the return bill is not counted.
            Assert.Equal(16m, jan.sale_amt);
            Assert.Equal(5m, jan.ret_amt);
            Assert.Equal(11m, jan.real_amt);
            Assert.Equal(1, jan.bill_count);
            var footer = result.footer.Single();
            Assert.Equal("合计", footer.month_desc);
            Assert.Equal(85m, footer.real_amt);
            Assert.Equal(16m, footer.real_qnty);

            // The second page of two holds only the remaining month.
            var page2 = new RptSaleSummaryMonthAnalyzeController().Query(Args(", rows:2, page:2"));
            Assert.Equal("2026-03", page2.rows.Single().month_desc);
        }

        [Fact]
        public void SortOrderFollowsTheRequestedColumnAndDirection()
        {
            ApiLogin.As("W6op2", "W601", "3");
            // Descending real_amt orders March (50), February (24), then January (11).
            var desc = new RptSaleSummaryMonthAnalyzeController().Query(Args(", rows:10, page:1, sort:'real_amt', order:'desc'"));
            Assert.Equal(new[] { "2026-03", "2026-02", "2026-01" }, desc.rows.Select(r => r.month_desc).ToArray());

            // a column that is not in the report falls back to the report's own order
            var unknown = new RptSaleSummaryMonthAnalyzeController().Query(Args(", rows:10, page:1, sort:'1;drop table x', order:'desc'"));
            // The sort value is not a report column, yet the query still succeeds and returns
            // months newest first. The requested direction is therefore still applied to the
            // report's default month order, which the first test returns ascending.
            Assert.True(unknown.success, unknown.message);
            Assert.Equal(new[] { "2026-03", "2026-02", "2026-01" }, unknown.rows.Select(r => r.month_desc).ToArray());
        }

        [Fact]
        public void MissingRowsOrPageIsRefusedWithTheArgumentName()
        {
            ApiLogin.As("W6op3", "W601", "3");
            // The date report requires both paging fields, and the message names the absent one
            // through the shared ArgNull format.
            var noRows = new RptSaleSummaryDateAnalyzeController().Query(Args(", page:1"));
            Assert.False(noRows.success);
            Assert.Equal(string.Format(Message.ArgNull, "rows"), noRows.message);

            var noPage = new RptSaleSummaryDateAnalyzeController().Query(Args(", rows:10"));
            Assert.False(noPage.success);
            Assert.Equal(string.Format(Message.ArgNull, "page"), noPage.message);
        }

        [Fact]
        public void FranchiseHeaderSeesItsLeagueAreaOperatorItsAreaAndHeadOfficeFiltersByBranch()
        {
            // The third login argument "1" at branch W601 widens the scope to the branches headed
            // by W601. The days returned are W601's two January sale days plus W603's, and W602's
            // day is absent. end_date cuts the range to January.
            ApiLogin.As("W6op4", "W601", "1");
            var league = new RptSaleSummaryDateAnalyzeController().Query(Args(", rows:10, page:1, end_date:'2026-01-31'"));
            Assert.Equal(new[] { "2026-01-05", "2026-01-07", "2026-01-20" }, league.rows.Select(r => r.sale_date).ToArray());

            // The extra arguments give an area login for W6Y, which returns only the days of W602
            // and W603 even though the login branch is W601.
            ApiLogin.As("W6op8", "W601", "3", true, "W6Y");
            var area = new RptSaleSummaryDateAnalyzeController().Query(Args(", rows:10, page:1, end_date:'2026-01-31'"));
            Assert.Equal(new[] { "2026-01-06", "2026-01-07" }, area.rows.Select(r => r.sale_date).ToArray());

            // The 0000 login sees all stores, so branch_no narrows it to W602, whose single line
            // gives one row of 500.
            ApiLogin.As("W6op5", "0000", "0");
            var head = new RptSaleSummaryDateAnalyzeController().Query(Args(", rows:10, page:1, branch_no:'W602'"));
            Assert.Equal(500m, head.rows.Single().sale_amt);
        }

        [Fact]
        public void ClsSupplierSellerAndVipTypeReportsGroupByTheirKeyWithNames()
        {
            ApiLogin.As("W6op6", "W601", "3");
            // Class W6A (item W61) nets 10 − 5 + 50 = 55 and W6B (item W62) nets 6 + 24 = 30. Both
            // items share supplier W6S, hence the single supplier row of 85.
            var cls = new RptSaleSummaryClsAnalyzeController().Query(Args(", rows:10, page:1")).rows;
            Assert.Equal(new[] { "W6A:饮料:55", "W6B:零食:30" }, cls.Select(r => r.item_clsno + ":" + r.item_clsname + ":" + r.real_amt.ToString("0")).ToArray());

            var sup = new RptSaleSummarySupplierAnalyzeController().Query(Args(", rows:10, page:1")).rows.Single();
            Assert.Equal("甲供应商", sup.sup_name);
            Assert.Equal(85m, sup.real_amt);

            // Sorting by sale_man puts the empty salesman first with 24 + 50 = 74, then W6M with
            // 16 − 5 = 11 and the name taken from the salesman table.
            var seller = new RptSaleSummarySellerAnalyzeController().Query(Args(", rows:10, page:1, sort:'sale_man'")).rows;
            Assert.Equal(new[] { ":74", "W6M:11" }, seller.Select(r => r.sale_man + ":" + r.real_amt.ToString("0")).ToArray());
            Assert.Equal("小王", seller[1].sale_man_name);

            // only member sales count for the member-type report
            var vip = new RptSaleSummaryVipTypeAnalyzeController().Query(Args(", rows:10, page:1")).rows.Single();
            Assert.Equal("金卡", vip.vip_type_name);
            Assert.Equal(16m, vip.sale_amt);
        }

        [Fact]
        public void ExportWritesTheReportRowsAndTotalIntoExportFiles()
        {
            ApiLogin.As("W6op7", "W601", "3");
            // Export takes the same filters without rows or page, plus the columns to write in
            // orderIndex order. Sorting by class code puts W6A before W6B.
            var data = Args(", sort:'item_clsno'");
            data["columns"] = JArray.Parse("[{title:'类别', field:'item_clsno', orderIndex:0}, {title:'实销金额', field:'real_amt', orderIndex:1}]");

            var result = new RptSaleSummaryClsAnalyzeController().Export(data);

            Assert.True(result.success, result.message);
            Assert.StartsWith("ExportFiles/RptSaleSummaryClsAnalyze_20", result.filePath);
            string fileName = Path.GetFileName(result.filePath);
            // Waits up to 600 × 50 ms, about 30 seconds, for the export task named by the file to
            // reach Finish. If it never does, the open or the cell checks below fail.
            for (int i = 0; i < 600 && ReportToolsManager.Instance.GetConfigInfo(fileName).Status != (int)ExportTaskState.Finish; i++)
            {
                Thread.Sleep(50);
            }
            // filePath is relative, so it is resolved against the application base directory.
            using (var file = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, result.filePath)))
            {
                var sheet = new HSSFWorkbook(file).GetSheetAt(0);
                // The header row is found by its first cell rather than assumed to be row 0, so
                // rows above it do not shift the checks. The data rows follow in class order, and
                // the third row after the header carries the total 85 in the second column.
                int header = Enumerable.Range(0, sheet.LastRowNum + 1).First(i => sheet.GetRow(i)?.GetCell(0)?.ToString() == "类别");
                Assert.Equal("W6A", sheet.GetRow(header + 1).GetCell(0).StringCellValue);
                Assert.Equal(55d, sheet.GetRow(header + 1).GetCell(1).NumericCellValue);
                Assert.Equal("W6B", sheet.GetRow(header + 2).GetCell(0).StringCellValue);
                Assert.Equal(85d, sheet.GetRow(header + 3).GetCell(1).NumericCellValue);
            }
        }
    }
}
