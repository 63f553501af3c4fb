using System;
using System.IO;
using System.Web;
using JalviNo.CalteNo.Web;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Pos
{
    /// <summary>
    /// LicenseService as a till calls it, and the KZ add-on check: no licence server answers, so each licence call ends in the refusal.
    /// </summary>
    [Collection("Site")]
    public class PosLicenseServiceTests : IDisposable
    {
        public PosLicenseServiceTests()
        {
            SiteHarness.Request("PosService.asmx");
            Exec("DELETE FROM t_sys_system WHERE sys_var_id IN ('vafunc_17', 'vafunc_18')");
        }

        public void Dispose()
        {
            Exec("DELETE FROM t_sys_system WHERE sys_var_id IN ('vafunc_17', 'vafunc_18')");
            SiteHarness.NoRequest();
            SiteHarness.KeepConfig();
        }

        [Fact]
        public void KZFunCheckIsRefusedWithoutACodeAndBehindTheLicence()
        {
            var service = new PosService();
            Assert.False(service.KZFunCheck("0000", "1001"));

            Exec("INSERT INTO t_sys_system (sys_var_id, sys_var_name, sys_var_value) VALUES ('vafunc_17', 'vafunc_17', 'KZ-01')");
            Assert.False(service.KZFunCheck("0000", "1001"));
            Assert.False(new LicenseService().KZFunCheck("0000", "1001"));
        }

        [Fact]
        public void LicenseServiceJobsEndInTheLicenceRefusal()
        {
            var service = new LicenseService();

            Assert.Equal("N\t请求许可服务异常", service.LockRegister1("LOGIN", "MAC01", "", "0000", "1001", "POS"));
            Assert.StartsWith("N\t", service.GetLicenseV());
            Assert.Contains("\"Code\"", service.GetGrantInfoSoftV2("1001", "0000", "POS"));
            Assert.DoesNotContain("\"Code\":0", service.GetGrantInfoSoftV2("1001", "0000", "POS"));
            // The request is decrypted, and the answer encrypted, with the licence keys the code holds; with the
            // placeholders that stand in this tree for those hidden keys the call ends in the cipher's exception.
            Assert.Throws<System.Security.Cryptography.CryptographicException>(() => service.LockRegisterV2("not-an-encrypted-request"));

            Exec("INSERT INTO t_sys_system (sys_var_id, sys_var_name, sys_var_value) VALUES ('vafunc_18', 'vafunc_18', 'LIC-18')");
            Assert.Equal("{\"success\":false,\"message\":\"请求许可服务检测增值功能异常\"}", service.FunCheck18("0000", "1001"));
            Assert.Equal("{\"success\":false,\"message\":\"\"}", service.FunCheck24("0000", "1001"));
        }
    }
}
