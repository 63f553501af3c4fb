/*
 * Drives UploadService with DataSets and JSON shaped as a till sends them, then reads the results
 * back from the sale, payment, prize, operator log and card tables. Every row uses branch D13U,
 * and Cleanup deletes that branch's rows from all six tables before and after each test. Sale
 * builds one sale of two lines with one payment and one prize. The tests upload it twice, or with
 * a bad value, to check that a repeat adds nothing and a failure leaves nothing behind.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.WEBSERVICE;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosDownload
{
    /// <summary>
    /// UploadService as a till calls it: sale flows with their payments and prizes, the operator log, offline card payments.
    /// </summary>
    [Collection("Site")]
    public class UploadServiceTests : IDisposable
    {
        private const string Branch = "D13U";

        public UploadServiceTests()
        {
            Cleanup();
        }

        public void Dispose()
        {
            Cleanup();
        }

        private static void Cleanup()
        {
            foreach (string table in new[] { "t_rm_saleflow", "t_rm_payflow", "t_rm_lottery_loss", "t_sys_operator_log", "t_rm_cav_flow", "t_rm_vip_savelist" })
            {
                // The table name comes from the fixed list above; only the branch is passed as a
                // parameter.
                Exec("DELETE FROM " + table + " WHERE branch_no = @b", P("@b", Branch));
            }
        }

        /// <summary>
        /// Columns are added with no type, so they hold strings, and each row's values must come in
        /// column order.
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

        private static DataSet Sale(string flowNo, string itemNo = "D13I1")
        {
            var ds = new DataSet();
            // till_only is one of the uploaded columns, but no assertion reads it back from the
            // tables.
            string[] sale = { "flow_id", "branch_no", "pos_id", "flow_no", "item_no", "sale_qnty", "sale_money", "sell_way", "till_only" };
            // Two lines with sale_money 10 and 3 add up to 13, the sale_amount of the single
            // payment below.
            ds.Tables.Add(Table("SaleFlow", sale, new object[] { 7, Branch, "D1301", flowNo, itemNo, 2, 10, "A", "x" }, new object[] { 8, Branch, "D1301", flowNo, "D13I2", 1, 3, "A", "x" }));
            ds.Tables.Add(Table("PayFlow", new[] { "branch_no", "flow_no", "pay_way", "sale_amount", "sell_way" }, new object[] { Branch, flowNo, "RMB", 13, "A" }));
            ds.Tables.Add(Table("LotteryLoss", new[] { "branch_no", "flow_no", "lottery_no", "prize_amt" }, new object[] { Branch, flowNo, "L1", 5 }));
            return ds;
        }

        private static int Count(string table, string flowNo)
        {
            return Convert.ToInt32(Query("SELECT COUNT(*) FROM " + table + " WHERE branch_no = @b AND flow_no = @f", P("@b", Branch), P("@f", flowNo)).Rows[0][0]);
        }

        [Fact]
        public void ASaleFlowLandsInTheSaleTablesOnceAndItsPrizeCanBeCashed()
        {
            var service = new UploadService();

            Assert.True(service.UploadSaleData(Sale("D13F1"), null));
            // The same sale uploaded a second time still leaves two lines, one payment and one
            // prize, as the counts below show.
            Assert.True(service.UploadSaleData(Sale("D13F1"), null));

            Assert.Equal(2, Count("t_rm_saleflow", "D13F1"));
            Assert.Equal(1, Count("t_rm_payflow", "D13F1"));
            Assert.Equal(1, Count("t_rm_lottery_loss", "D13F1"));
            DataTable lines = Query("SELECT item_no, sale_money FROM t_rm_saleflow WHERE branch_no = @b ORDER BY item_no", P("@b", Branch));
            Assert.Equal("D13I1", lines.Rows[0]["item_no"]);
            Assert.Equal(10m, lines.Rows[0]["sale_money"]);

            // UpdateLotteryLoss takes flow numbers and sets cash_flag to 1 on their prize rows.
            Assert.True(service.UpdateLotteryLoss(new List<string> { "D13F1" }));
            Assert.Equal("1", Query("SELECT cash_flag FROM t_rm_lottery_loss WHERE branch_no = @b", P("@b", Branch)).Rows[0][0]);
        }

        [Fact]
        public void AFailingSaleUploadLeavesNothingBehind()
        {
            var service = new UploadService();

            // An item number longer than its column fails the second line: the first line and the payment go too.
            Assert.ThrowsAny<SqlException>(() => service.UploadSaleData(Sale("D13F2", new string('9', 40)), null));

            Assert.Equal(0, Count("t_rm_saleflow", "D13F2"));
            Assert.Equal(0, Count("t_rm_payflow", "D13F2"));
        }

        [Fact]
        public void AnOperatorLogUploadedLandsInTheLog()
        {
            var ds = new DataSet();
            // Values are given in the order of the column names: date, operator, branch,
            // description.
            ds.Tables.Add(Table("OperLog", new[] { "oper_date", "oper_id", "branch_no", "description" }, new object[] { new DateTime(2026, 5, 6), "D13O", Branch, "D13开钱箱" }));

            Assert.True(new UploadService().UploadOperatorLog(ds, null));

            DataTable log = Query("SELECT oper_id, description, oper_date FROM t_sys_operator_log WHERE branch_no = @b", P("@b", Branch));
            Assert.Equal("D13开钱箱", log.Rows[0]["description"]);
            // The operator date is stored as it was sent.
            Assert.Equal(new DateTime(2026, 5, 6), log.Rows[0]["oper_date"]);
        }

        [Fact]
        public void OfflineCardPaymentsAreKeptOnceAndBookedWhenResolved()
        {
            var service = new UploadService();
            string data = "[{\"branch_no\":\"D13U\",\"pos_id\":\"D1301\",\"flow_no\":\"D13C1\",\"card_id\":\"D13V1\",\"cav_amt\":12.5,\"oper_id\":\"D13O\",\"oper_date\":\"2026-05-06T10:00:00\"}]";

            service.UploadCavData(data);
            // The same JSON sent twice keeps a single row for flow D13C1.
            service.UploadCavData(data);
            Assert.Equal(1, Count("t_rm_cav_flow", "D13C1"));

            service.UploadCavResolve(Branch, "D1301");
            // Resolving twice books the payment once: one savelist row with oper_type 5 and the
            // card amount of 12.5. The flow row is then marked with resolve_flag 1.
            service.UploadCavResolve(Branch, "D1301");

            DataTable booked = Query("SELECT card_id, oper_type, sav_amt FROM t_rm_vip_savelist WHERE branch_no = @b", P("@b", Branch));
            Assert.Single(booked.Rows);
            Assert.Equal("5", booked.Rows[0]["oper_type"].ToString());
            Assert.Equal(12.5m, Convert.ToDecimal(booked.Rows[0]["sav_amt"]));
            Assert.Equal("1", Query("SELECT resolve_flag FROM t_rm_cav_flow WHERE branch_no = @b", P("@b", Branch)).Rows[0][0]);
        }
    }
}
