/*
 * Returns the calling client's IP address for the current ASP.NET request.
 */
using System.Web;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 取客户端IP
    /// </summary>
    public static class IPHelper
    {
        /// <summary>
        /// 当前请求的客户端IP：经代理时取X-Forwarded-For的第一个地址；不在请求中时为空串
        /// </summary>
        public static string GetIP()
        {
            HttpContext ctx = HttpContext.Current;
            // Outside a request, for example on a background thread, HttpContext.Current is null
            // and an empty string is returned.
            if (ctx == null || ctx.Request == null)
            {
                return string.Empty;
            }
            string forwarded = ctx.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (!string.IsNullOrEmpty(forwarded))
            {
                return forwarded.Split(',')[0].Trim();
            }
            return ctx.Request.UserHostAddress ?? string.Empty;
        }
    }
}
