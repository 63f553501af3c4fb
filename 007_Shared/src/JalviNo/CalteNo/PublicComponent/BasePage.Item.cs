/*
 * On OK, clicks the named button so its server-side click handler carries on; cancel runs no
 * script.
 */
using System.Web.UI;

namespace JalviNo.CalteNo.PublicComponent
{
    public partial class BasePage
    {
        /// <summary>
        /// 确认框：确定时点击页面上的按钮buttonClientId（由它的服务器事件继续处理）
        /// </summary>
        public static void Confirm(string message, Page page, string buttonClientId)
        {
            Confirm(message, "document.getElementById('" + buttonClientId + "').click();", string.Empty, page);
        }
    }
}
