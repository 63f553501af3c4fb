/*
 * Application_Start registers Web API routes once through GlobalConfiguration.Configure.
 * Application_PostAuthorizeRequest runs for each request before session state is acquired, which
 * is why it can still switch API paths to a required session.
 */
using System;
using System.Web;
using System.Web.SessionState;

namespace JalviNo.CalteNo.Web
{
    /// <summary>
    /// 站点应用：启动时注册Web API路由（api/{controller}/{action}）；Web API的请求（api/…）也启用会话，使登录上下文（GlobalContext.Gvar）可读
    /// </summary>
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            System.Web.Http.GlobalConfiguration.Configure(JalviNo.CalteNo.WebApi.WebApiConfig.Register);
        }

        protected void Application_PostAuthorizeRequest(object sender, EventArgs e)
        {
            if (IsApiRequest(HttpContext.Current))
            {
                HttpContext.Current.SetSessionStateBehavior(SessionStateBehavior.Required);
            }
        }

        private static bool IsApiRequest(HttpContext context)
        {
            string path = context.Request.AppRelativeCurrentExecutionFilePath ?? string.Empty;
            // The check uses the app-relative path and ignores case, so ~/API/x matches while
            // ~/apidoc does not.
            return path.StartsWith("~/api/", StringComparison.OrdinalIgnoreCase);
        }
    }
}
