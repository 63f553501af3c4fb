/*
 * Checks through the POS API that saving gift certificates stores each certificate number only
 * once, and that a member's listing leaves out certificates past their end date. The constructor
 * and Dispose both delete rows whose number starts with Q15, so each run starts and ends without
 * these certificates. The shared Site collection keeps these tests from running alongside the
 * other classes that use the same database and site.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.Application.Core;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosApi2
{
    /// <summary>
    /// POSController.Coupons through api/POS: gift certificates a till gives out, kept once and listed for the member.
    /// </summary>
    [Collection("Site")]
    public class GiftCertApiTests : IDisposable
    {
        public GiftCertApiTests()
        {
            SiteHarness.NoRequest();
            // Cleaning before the test as well as after removes rows left by a run that stopped
            // part way, which would otherwise make the first save report 0.
            Cleanup();
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            Exec("DELETE FROM t_rm_gift_cert WHERE cert_no LIKE 'Q15%'");
        }

        [Fact]
        public void CertificatesGivenOutAreKeptOnceAndListedForTheMember()
        {
            var certs = new List<t_rm_gift_certificate>
            {
                new t_rm_gift_certificate { cert_no = "Q15G1", cert_code = "Q15K", card_id = "Q15C1", gift_type = "G", cert_amt = 10m, end_date = DateTime.Today.AddDays(10) },
                new t_rm_gift_certificate { cert_no = "Q15G2", cert_code = "Q15K", card_id = "Q15C1", gift_type = "G", cert_amt = 5m, end_date = DateTime.Today.AddDays(-1) }
            };

            // The first save stores both certificates and reports 2. The identical second save
            // reports 0, so a cert_no already present is not stored again.
            Assert.Equal(2, PosApi.PosApi.Post<Result<int>>("SaveGiftInfo", certs).Data);
            Assert.Equal(0, PosApi.PosApi.Post<Result<int>>("SaveGiftInfo", certs).Data);

            DataTable listed = PosApi.PosApi.PostBinary<DataTable>("GetVipGiftCertInfo?cardId=Q15C1");
            // Only Q15G1 comes back, because Q15G2 ended yesterday and the listing drops it even
            // though it is stored for the same card.
            Assert.Equal("Q15G1", Assert.Single(listed.Rows.Cast<DataRow>())["cert_no"].ToString());
        }
    }
}
