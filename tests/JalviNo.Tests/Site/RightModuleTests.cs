/*
 * Runs RightModule's PreLoad handler on a bare BasePage for a given request path while logged out.
 * The tests check whether it registers the startup script that sends the browser to the login
 * page, both for an ordinary page and for the login page itself.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using JalviNo.CalteNo.PublicComponent;
using Xunit;

namespace JalviNo.Tests.Site
{
    [Collection("Site")]
    public class RightModuleTests : IDisposable
    {
        public void Dispose()
        {
            SiteHarness.KeepConfig();
        }

        private static BasePage PreLoad(string pageName)
        {
            SiteHarness.Request(pageName);
            // RightModule reads Request.FilePath, which Mono takes from the host's worker request ("/" without one).
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest(pageName, "", new StringWriter()));
            // The handler is invoked by name, with the attached page as sender. This is the same
            // call the module would make on a real page.
            var page = SiteHarness.Attach(new BasePage());
            SiteHarness.Call(new RightModule(), "newPage_PreLoad", page, EventArgs.Empty);
            return page;
        }

        [Fact]
        public void WithoutALoginThePageSendsTheBrowserToLogin()
        {
            SiteHarness.LogOut();

            BasePage page = PreLoad("ProCode_Adm_About.aspx");

            Assert.True(page.ClientScript.IsStartupScriptRegistered(page.GetType(), "tologin"));
            // The script sets window.top's location, so the whole browser window goes to the login
            // page, not just the frame holding this page.
            Assert.True(SiteHarness.ScriptContains(page, "window.top.location.href='/Login.aspx'"));
        }

        [Fact]
        public void TheLoginPageItselfIsLetThrough()
        {
            SiteHarness.LogOut();

            BasePage page = PreLoad("Login.aspx");

            // For Login.aspx the handler registers no tologin script, so the login page can load
            // without a session.
            Assert.False(page.ClientScript.IsStartupScriptRegistered(page.GetType(), "tologin"));
        }
    }
}
