/*
 * Exercises PosService calls that a till makes, against rows seeded under branch P5B1. These cover
 * till login and the branch check, cashier password changes, the ishop_version setting, DY and AP
 * sheets with growing numbers, approval and deletion, a takeout command, and an online order's
 * flow number. The constructor clears every P5-prefixed row and seeds a branch, till P501 with
 * MAC501, and operator P5O1 with password old; Dispose clears them again, so each test starts from
 * the same rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Pos
{
    /// <summary>
    /// The jobs of PosService pieces Upgrade, OnlineOrders and TakeoutOrders that the till calls: login of a registered till, cashier password,
    /// settings, sheet and order flow numbers, and their error paths.
    /// </summary>
    [Collection("Site")]
    public class PosSheetOrderTests : IDisposable
    {
        /// <summary>
        /// Every seeded key starts with P5, so the LIKE 'P5%' patterns in Cleanup catch them all.
        /// </summary>
        private const string Branch = "P5B1";

        public PosSheetOrderTests()
        {
            SiteHarness.NoRequest();
            // Cleaning before the inserts keeps rows from a run that stopped before Dispose from
            // clashing with the new keys.
            Cleanup();
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES (@b, N'POS单据门店')", P("@b", Branch));
            Exec("INSERT INTO t_sys_pos_status (pos_id, branch_no, pos_mac, flow_no) VALUES ('P501', @b, 'MAC501', 0)", P("@b", Branch));
            Exec("INSERT INTO t_sys_operator (oper_id, oper_name, oper_pw, branch_no, oper_status) VALUES ('P5O1', N'收银员', 'old', @b, '1')", P("@b", Branch));
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        /// <summary>
        /// Details are matched by sheet number, because the numbers begin with the sheet type and
        /// then the branch; they go before their masters, and the branch row goes last.
        /// </summary>
        private static void Cleanup()
        {
            Exec("DELETE FROM t_sys_pos_status WHERE branch_no LIKE 'P5%'");
            Exec("DELETE FROM t_sys_operator WHERE oper_id LIKE 'P5%'");
            Exec("DELETE FROM t_pm_sheet_detail WHERE sheet_no LIKE 'DYP5%'");
            Exec("DELETE FROM t_pm_sheet_master WHERE branch_no LIKE 'P5%'");
            Exec("DELETE FROM t_im_sheet_detail WHERE sheet_no LIKE 'APP5%'");
            Exec("DELETE FROM t_im_sheet_master WHERE branch_no LIKE 'P5%'");
            Exec("DELETE FROM t_sys_sheet_no WHERE branch_no LIKE 'P5%'");
            Exec("DELETE FROM t_rm_worder_master WHERE branch_no LIKE 'P5%'");
            // Only the CashierPasswordAndServerVersionSetting test inserts this setting, so it is
            // removed by its exact id.
            Exec("DELETE FROM t_sys_system WHERE sys_var_id = 'ishop_version'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'P5%'");
        }

        [Fact]
        public void TakeoutOrderCommandReachesThePlatform()
        {
            string err = null, status = null;
            Assert.True(new PosService().UpdateOrderState("ReceiveOrder", "ON-P5-1", "ELM", "", Branch, ref err, ref status, false), err);
            Assert.Contains("\"onlineOrderNo\": \"ON-P5-1\"", new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString("http://127.0.0.1:8093/"));
        }

        [Fact]
        public void ARegisteredTillLogsInAndAnUnknownTillOrBranchDoesNot()
        {
            var service = new PosService();

            // A successful login writes the client version into the till's status row; till P599
            // has no row, so its login fails.
            Assert.True(service.PosLogin(Branch, "P501", "P5O1", "4.2.1"));
            Assert.Equal("4.2.1", Query("SELECT client_version FROM t_sys_pos_status WHERE pos_id = 'P501'").Rows[0][0].ToString().Trim());
            Assert.False(service.PosLogin(Branch, "P599", "P5O1", "4.2.1"));
            Assert.True(service.CheckBranch(Branch));
            Assert.False(service.CheckBranch("P5XX"));
        }

        [Fact]
        public void CashierPasswordAndServerVersionSetting()
        {
            var service = new PosService();

            // 1 for the seeded operator, whose password then reads new; 0 for an unknown operator
            // id.
            Assert.Equal(1, service.SetCashierPwd("P5O1", "new"));
            Assert.Equal("new", Query("SELECT oper_pw FROM t_sys_operator WHERE oper_id = 'P5O1'").Rows[0][0].ToString().Trim());
            Assert.Equal(0, service.SetCashierPwd("P5XX", "new"));

            Exec("INSERT INTO t_sys_system (sys_var_id, sys_var_name, sys_var_value) VALUES ('ishop_version', 'ishop_version', '6.1.0')");
            Assert.Equal("6.1.0", service.GetIshopVersion());
        }

        /// <summary>
        /// Lists the sheet_no of each row, in table order.
        /// </summary>
        private static string[] Numbers(DataTable sheets) => Array.ConvertAll(sheets.Select(), r => r["sheet_no"].ToString());

        [Fact]
        public void SheetNumbersGrowAndAnApprovedSheetCannotBeDeleted()
        {
            var service = new PosService();
            var details = new List<t_sheet_detail> { new t_sheet_detail { item_no = "P5I1", real_qty = 2, item_price = 3.5m } };

            string first = service.AddDYSheet(new t_pm_sheet_master { branch_no = Branch, oper_id = "P5O1", detail_list = details });
            string second = service.AddDYSheet(new t_pm_sheet_master { branch_no = Branch, oper_id = "P5O1", detail_list = details });

            // The number is DY, then the branch, then yyMMdd, then a counter; the last four digits
            // of the second number are one more than the first, for example 0001 then 0002.
            Assert.StartsWith("DY" + Branch + DateTime.Now.ToString("yyMMdd"), first);
            Assert.Equal(int.Parse(first.Substring(first.Length - 4)) + 1, int.Parse(second.Substring(second.Length - 4)));
            DataTable detail = null;
            Assert.Equal(7m, service.GetDYSheet(first, ref detail).sheet_amt);
            Assert.Single(detail.Rows);

            string transfer = service.AddAPSheet(new t_im_sheet_master { branch_no = Branch, oper_id = "P5O1", detail_list = details });
            // The list is filtered by sheet type: AP holds only the transfer, and DY holds both DY
            // sheets in the order they were made.
            Assert.Equal(new[] { transfer }, Numbers(service.GetSheetList("AP", Branch, "", 0, DateTime.Today, DateTime.Today)));
            Assert.Equal(new[] { first, second }, Numbers(service.GetSheetList("DY", Branch, "", 0, DateTime.Today, DateTime.Today)));

            // An approved sheet cannot be deleted (0), while the unapproved second one can (1);
            // the unknown type XX approves nothing.
            Assert.Equal(1, service.ApproveSheet("DY", first, "P5O1"));
            Assert.Equal(0, service.DelSheet("DY", first));
            Assert.Equal(1, service.DelSheet("DY", second));
            Assert.Equal(0, service.ApproveSheet("XX", first, "P5O1"));
        }

        [Fact]
        public void AnOrderKeepsTheTillsFlowNumber()
        {
            var service = new PosService();
            // Order state '0' is the pending state that CheckNewWOrder counts.
            Exec("INSERT INTO t_rm_worder_master (sheet_no, branch_no, order_state, oper_date) VALUES ('P5W1', @b, '0', GETDATE())", P("@b", Branch));

            Assert.Equal(1, service.CheckNewWOrder(Branch));
            // Sets the state to "1" and stores the till's flow number, which getFlowNo returns; an
            // unknown order gives an empty string.
            Assert.True(service.UpdateWOrderNewState("1", "P5W1", "P50100012", "P5O1"));
            Assert.Equal("P50100012", service.getFlowNo("P5W1"));
            Assert.Equal("1", service.checkWOrderNewState("P5W1"));
            Assert.Equal(string.Empty, service.getFlowNo("P5W9"));
        }
    }
}
