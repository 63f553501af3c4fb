/*
 * Base class for back-office pages that exposes the login context and shared helpers, and delivers
 * alerts and confirms as startup scripts. Message text goes through JsEncode before being placed
 * in a single-quoted script literal. The okJs and cancelJs passed to Confirm are inserted
 * unchanged, so they must already be valid script.
 */
using System;
using System.Data;
using System.Web.UI;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.PublicComponent
{
    /// <summary>
    /// 后台页面基类：登录上下文、提示与脚本注册、操作员权限
    /// </summary>
    public partial class BasePage : Page
    {
        /// <summary>
        /// 当前登录上下文（会话中没有时为一个未登录的空上下文）
        /// </summary>
        public static GVar GVar
        {
            get { return GlobalContext.Gvar.Current; }
        }

        /// <summary>
        /// 公共方法（页面写作this.PubClass.SetSystemValue，或直接PubClass.GetSystemValue）
        /// </summary>
        protected PubClass PubClass
        {
            get { return PubClass.Instance; }
        }

        /// <summary>
        /// 弹出提示
        /// </summary>
        public static void Alert(string message, Page page)
        {
            RegisterJs("alert('" + JsEncode(message) + "');", page);
        }

        /// <summary>
        /// 弹出确认框，确定时执行okJs，取消时执行cancelJs
        /// </summary>
        public static void Confirm(string message, string okJs, string cancelJs, Page page)
        {
            RegisterJs("if(confirm('" + JsEncode(message) + "')){" + okJs + "}else{" + cancelJs + "}", page);
        }

        /// <summary>
        /// 注册页面加载后执行的脚本（每次调用一段）
        /// </summary>
        public static void RegisterJs(string js, Page page)
        {
            // A new GUID key each call means every call registers its own block; true wraps it in
            // script tags.
            page.ClientScript.RegisterStartupScript(page.GetType(), Guid.NewGuid().ToString("N"), js, true);
        }

        /// <summary>
        /// 按键注册页面加载后执行的脚本（同一键只注册一次）
        /// </summary>
        public static void RegisterJs2(string key, string js, Page page)
        {
            // ClientScript ignores a second registration with the same type and key, so the first
            // script wins.
            page.ClientScript.RegisterStartupScript(page.GetType(), key, js, true);
        }

        /// <summary>
        /// 当前操作员对某菜单的权限行（grant0查看、grant1修改、grant2增加、grant3删除、grant4审核、grant5打印、grant6特殊、grant12其他），没有时返回null
        /// </summary>
        public static DataRow GetUserGrant(string menuId)
        {
            // Operator and menu ids are passed as parameters rather than concatenated into the
            // SQL.
            DataTable dt = DBHelper.GetData(
                "SELECT oper_id, menu_id, grant0, grant1, grant2, grant3, grant4, grant5, grant6, grant12 FROM t_sys_oper_grant WHERE oper_id = @oper_id AND menu_id = @menu_id",
                DBHelper.Param("@oper_id", GVar.OperId.Trim()), DBHelper.Param("@menu_id", menuId ?? string.Empty));
            // If several rows match, only the first is returned.
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>
        /// 转义放入单引号JS字符串的文本
        /// </summary>
        private static string JsEncode(string text)
        {
            // Escapes quotes and line breaks, so "Can't save" becomes alert('Can\'t save');.
            return (text ?? string.Empty).Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }
}
