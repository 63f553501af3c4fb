using System;
using System.IO;
using System.Web;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Pos
{
    /// <summary>
    /// The POS licence jobs: no licence server answers here, so each ends in the refusal the code returns.
    /// </summary>
    [Collection("Site")]
    public class PosLicenceTests : IDisposable
    {
        public PosLicenceTests()
        {
            HttpContext.Current = new HttpContext(new HttpRequest("PosService.asmx", "http://127.0.0.1:8080/PosService.asmx", ""), new HttpResponse(new StringWriter()));
            SiteHarness.KeepConfig();
            Exec("DELETE FROM t_sys_system WHERE sys_var_id IN ('vafunc_18', 'vafunc_yzf')");
        }

        public void Dispose()
        {
            Exec("DELETE FROM t_sys_system WHERE sys_var_id IN ('vafunc_18', 'vafunc_yzf')");
            SiteHarness.NoRequest();
            SiteHarness.KeepConfig();
        }

        [Fact]
        public void PosLoginOnlineAndLogoutEndInTheLicenceRefusal()
        {
            var service = new PosService();

            Assert.Equal("N\t请求许可服务异常", service.LockRegister1("LOGIN", "MAC01", "", "0000", "1001", "POS"));
            Assert.Equal("N\t请求许可服务异常", service.LockRegister1("ONLINE", "MAC01", "", "0000", "1001", "POS"));
            Assert.Equal("N\t请求许可服务异常", service.LockRegister1("LOGOUT", "MAC01", "", "0000", "1001", "POS"));
            Assert.Equal("N\\t操作类型参数异常！ ", service.LockRegister1("", "MAC01", "", "0000", "1001", "POS"));
        }

        [Fact]
        public void LicenceInfoEndsInTheRefusal()
        {
            string version = new PosService().GetLicenseV();

            Assert.StartsWith("N\t", version);
            Assert.NotEqual("N\t未知错误", version);
        }

        [Fact]
        public void AddOnModuleChecksFailWithoutAndBehindTheLicence()
        {
            var service = new PosService();
            string message = string.Empty;

            // No licence number of the module in the settings: refused without asking the licence server.
            Assert.False(service.FunCheck18("0000", "1001", ref message));
            Assert.Equal(string.Empty, message);

            // With a number, the licence server is asked, and its refusal comes back as the message.
            Exec("INSERT INTO t_sys_system (sys_var_id, sys_var_name, sys_var_value) VALUES ('vafunc_yzf', 'vafunc_yzf', 'LIC-23')");
            Assert.False(service.FunCheck23("0000", "1001", ref message));
            Assert.Equal("请求许可服务检测增值功能异常", message);
            string json = service.FunCheck31("0000", "1001");
            Assert.Contains("\"Success\":false", json);
        }
    }
}
