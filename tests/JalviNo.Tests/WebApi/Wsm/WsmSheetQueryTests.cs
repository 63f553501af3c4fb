/*
 * Checks the wholesale sheet list, its batch delivery-status update, and that queries reject a
 * body missing rows or page. BatchDeliverStatus writes delivery_status on the named sheets. Query
 * then reports that status and shows an unset one as 0.
 */
using System.Linq;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.WebApi;
using JalviNo.CalteNo.WebApi.Wsm;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;
using static JalviNo.Tests.WebApi.Wsm.WsmProfitReportTests;

namespace JalviNo.Tests.WebApi.Wsm
{
    /// <summary>
    /// 批发单据查询与批量出货：W171 的 W17SO1（70）、W17SO2（40）、W17RI1（-10）。
    /// </summary>
    [Collection("Site")]
    public class WsmSheetQueryTests
    {
        static WsmSheetQueryTests()
        {
            WsmData.Ensure();
        }

        /// <summary>
        /// Only the two listed sheets get status 1. W17SO2 reads 0, and W17SO3 still holds NULL,
        /// checked directly with SQL.
        /// </summary>
        [Fact]
        public void BatchDeliverStatusSetsTheListedSheetsAndNoOther()
        {
            // Clearing delivery_status on every W17 sheet first keeps a status set by an earlier
            // run out of the expected rows.
            Exec("UPDATE t_pm_sheet_master SET delivery_status = NULL WHERE sheet_no LIKE 'W17%'");
            ApiLogin.As("W17op14", "W171", "3");
            var controller = new RptWholesaleQueryController();
            var done = controller.BatchDeliverStatus(JObject.Parse("{sheetnos:['W17SO1', 'W17RI1'], delivery_status:'1'}"));
            Assert.True(done.success, done.message);

            var sheets = new RptWholesaleQueryController().Query(Args(", sort:'sheet_amt', order:'desc'"));
            Assert.Equal(new[] { "W17SO1:70:1", "W17SO2:40:0", "W17RI1:-10:1" },
                sheets.rows.Select(r => r.sheet_no + ":" + r.sheet_amt.ToString("0") + ":" + r.delivery_status).ToArray());
            Assert.Equal(100m, sheets.footer.Single().sheet_amt);
            Assert.Equal(new object[] { System.DBNull.Value }, Query("SELECT delivery_status FROM t_pm_sheet_master WHERE sheet_no = 'W17SO3'").Rows[0].ItemArray);

            // An empty sheet list fails, and a missing delivery_status returns the ArgNull message
            // naming it. The final query shows neither call changed W17SO2.
            var none = controller.BatchDeliverStatus(JObject.Parse("{sheetnos:[], delivery_status:'1'}"));
            Assert.False(none.success);
            var noStatus = controller.BatchDeliverStatus(JObject.Parse("{sheetnos:['W17SO2']}"));
            Assert.Equal(string.Format(Message.ArgNull, "delivery_status"), noStatus.message);
            Assert.Equal("0", new RptWholesaleQueryController().Query(Args(", sheet_no:'W17SO2'")).rows.Single().delivery_status);
        }

        /// <summary>
        /// A missing rows or page value is named through Message.ArgNull, and the failed answer
        /// still carries an empty rows list.
        /// </summary>
        [Fact]
        public void QueryRefusesARequestWithoutRowsOrPage()
        {
            ApiLogin.As("W17op15", "W171", "3");
            var noRows = new RptWholesaleQueryController().Query(JObject.Parse("{page:1, gridFlag:'w17'}"));
            Assert.False(noRows.success);
            Assert.Equal(string.Format(Message.ArgNull, "rows"), noRows.message);
            var noPage = new RptCustSaleQueryDetailController().Query(JObject.Parse("{rows:10, gridFlag:'w17'}"));
            Assert.Equal(string.Format(Message.ArgNull, "page"), noPage.message);
            Assert.Empty(noPage.rows);
        }
    }
}
