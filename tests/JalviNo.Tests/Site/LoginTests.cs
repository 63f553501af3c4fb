/*
 * Checks the operator login page: the messages for blank and wrong credentials, the licence
 * refusal after a right password, and the session values built for the seeded operator 1001. Each
 * test starts with no request, no logged-in operator and a freshly inserted operator T5L1,
 * password pw5, at branch 0000.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using JalviNo.CalteNo.PublicComponent;
using JalviNo.CalteNo.Web;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Site
{
    /// <summary>
    /// xUnit does not run tests of one collection in parallel, so these tests never overlap with
    /// others in the Site collection while using the static SiteHarness.
    /// </summary>
    [Collection("Site")]
    public class LoginTests : IDisposable
    {
        public void Dispose()
        {
            SiteHarness.KeepConfig();
        }

        private const string OperId = "T5L1";

        public LoginTests()
        {
            SiteHarness.NoRequest();
            SiteHarness.LogOut();
            Exec("DELETE FROM t_sys_operator WHERE oper_id = @id", P("@id", OperId));
            Exec("INSERT INTO t_sys_operator (oper_id, oper_name, oper_pw, branch_no, oper_status, price_right) VALUES (@id, N'登录测试', 'pw5', '0000', '1', '1111')",
                P("@id", OperId));
        }

        /// <summary>
        /// Fills both boxes, runs the login click handler and returns the text the page put into
        /// its message label.
        /// </summary>
        private static string Login(string operId, string password)
        {
            AdminLogin page = SiteHarness.NewPage<AdminLogin>();
            SiteHarness.Get<TextBox>(page, "txtOperId").Text = operId;
            SiteHarness.Get<TextBox>(page, "txtPassword").Text = password;
            SiteHarness.Call(page, "btnLogin_Click", page, EventArgs.Empty);
            return SiteHarness.Get<Label>(page, "lblMsg").Text;
        }

        [Fact]
        public void EmptyPasswordIsRefusedWithAMessage()
        {
            Assert.Equal("请输入操作员编号和密码！", Login(OperId, ""));
            // An id made only of blanks counts as empty and gets the same message.
            Assert.Equal("请输入操作员编号和密码！", Login("  ", "pw5"));
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            Assert.Equal("操作员编号或密码错误！", Login(OperId, "pw6"));
            // An unknown id and a wrong password get the same message.
            Assert.Equal("操作员编号或密码错误！", Login("T5NONE", "pw5"));
        }

        [Fact]
        public void RightPasswordEndsInTheLicenceRefusal()
        {
            string message = Login(OperId, "pw5");

            Assert.StartsWith("许可登录失败：", message);
            Assert.Contains("许可服务", message);
            // The refused login leaves no operator logged in.
            Assert.Null(JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.Value);
        }

        [Fact]
        public void TheSeededOperatorLogsInAtTheHeadOffice()
        {
            // Operator 1001 must already exist in the database; this test does not insert it.
            DataRow oper = Query("SELECT * FROM t_sys_operator WHERE oper_id = '1001'").Rows[0];

            // NewGVar is called on the row directly, without going through the click handler whose
            // licence step refuses the login.
            var gvar = (GVar)SiteHarness.Call(SiteHarness.NewPage<AdminLogin>(), "NewGVar", oper);

            Assert.Equal("0000", gvar.LoginBranchNo);
            Assert.Equal("0", gvar.TradeType);
        }
    }
}
