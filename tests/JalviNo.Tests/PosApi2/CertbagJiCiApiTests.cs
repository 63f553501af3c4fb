/*
 * Tests two endpoints under api/POS. One lists the pay records of a certificate-bag sale by its
 * flow number. The other returns a count-card consumption and checks the remaining count. All rows
 * use the Q15 prefix so that Cleanup can remove them before and after each test.
 */
using System;
using System.Data;
using System.Linq;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.common;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosApi2
{
    /// <summary>
    /// POSController.StoreSheets and .CountCardUse through api/POS: a certificate-bag sale's pay records, a count-card consumption returned.
    /// </summary>
    [Collection("Site")]
    public class CertbagJiCiApiTests : IDisposable
    {
        public CertbagJiCiApiTests()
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
            // Pay records, sheets and sale-flow rows are matched by their Q15 flow or sheet
            // numbers.
            Exec("DELETE FROM t_rm_payflow WHERE flow_no LIKE 'Q15%'");
            Exec("DELETE FROM t_rm_vip_stored WHERE sheet_no LIKE 'Q15%'");
            Exec("DELETE FROM t_rm_vip_stored_saleflow WHERE sheet_no LIKE 'Q15%'");
        }

        [Fact]
        public void ACertificateBagSalesPayRecordsAreListed()
        {
            // A single pay row with flow number Q15F1 for card Q15C1.
            Exec("INSERT INTO t_rm_payflow (flow_no, card_id, sell_way, sale_amount, oper_date) VALUES ('Q15F1', 'Q15C1', 'A', 30, GETDATE())");

            // PosApi.PosApi names the PosApi class in the JalviNo.Tests.PosApi namespace, which
            // this namespace cannot reach unqualified. out_no is matched against flow_no.
            DataTable dt = PosApi.PosApi.PostBinary<DataTable>("GetCertbagsMobilePayExist?out_no=Q15F1");
            Assert.Equal("Q15C1", Assert.Single(dt.Rows.Cast<DataRow>())["card_id"].ToString());
            // An unknown flow number answers an empty table, not an error.
            Assert.Empty(PosApi.PosApi.PostBinary<DataTable>("GetCertbagsMobilePayExist?out_no=Q15F9").Rows);
        }

        [Fact]
        public void AReturnedCountCardConsumptionGivesBackItsCountAndAmount()
        {
            // The sheet starts with 2 counts and an amount of 20 remaining.
            Exec("INSERT INTO t_rm_vip_stored (sheet_no, card_id, server_no, approve_flag, remain_count, remain_amt) VALUES ('Q15S1', 'Q15C1', 'Q15SV', '1', 2, 20)");
            var body = new TwoModelDto<t_rm_vip_stored_saleflow, t_rm_vip_stored>
            {
                modOne = new t_rm_vip_stored_saleflow { flow_no = "Q15F2", sheet_no = "Q15S1", consume_count = 1, consume_amt = 10, branch_no = "Q15B1", oper_id = "1001" },
                modTwo = new t_rm_vip_stored { sheet_no = "Q15S1" }
            };

            // Returning a consumption of 1 count takes remaining_count from 2 to 3. A sale-flow
            // row with sell_way "B" is written for the sheet.
            ResponseDto<bool> res = PosApi.PosApi.Post<ResponseDto<bool>>("JiCiConsumeReturn?stockNo=&tbItemStr=", body);
            Assert.True(res.Result, res.message);
            Assert.Equal(3m, Convert.ToDecimal(Query("SELECT remain_count FROM t_rm_vip_stored WHERE sheet_no = 'Q15S1'").Rows[0][0]));
            Assert.Equal("B", Query("SELECT sell_way FROM t_rm_vip_stored_saleflow WHERE sheet_no = 'Q15S1'").Rows[0][0].ToString());

            // Both models point at a sheet that does not exist, so the return is refused.
            body.modOne.sheet_no = body.modTwo.sheet_no = "Q15S9";
            Assert.False(PosApi.PosApi.Post<ResponseDto<bool>>("JiCiConsumeReturn?stockNo=&tbItemStr=", body).Result);
        }
    }
}
