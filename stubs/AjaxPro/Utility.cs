// Stands in for AjaxPro: the registration a page makes so that the browser gets the proxy script of its marked methods.
using System;
using System.Web;
using System.Web.UI;

namespace AjaxPro
{
    /// <summary>
    /// Registration of a type's [AjaxMethod] methods on a page.
    /// </summary>
    public static class Utility
    {
        /// <summary>The folder under the application root whose *.ashx requests AjaxHandlerFactory serves.</summary>
        public const string HandlerFolder = "ajaxpro";

        /// <summary>
        /// Adds to the page the script include of the proxy for the type's marked methods
        /// (ajaxpro/Namespace.Type,Assembly.ashx), served by AjaxHandlerFactory.
        /// </summary>
        public static void RegisterTypeForAjax(Type type, Page page)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            page.ClientScript.RegisterClientScriptInclude(typeof(Utility), "ajaxpro:" + type.FullName, GetScriptUrl(type));
        }

        /// <summary>The handler address of a type: [app root]ajaxpro/Full.Type.Name,AssemblyName.ashx</summary>
        public static string GetScriptUrl(Type type)
        {
            string root = HttpRuntime.AppDomainAppVirtualPath ?? "/";
            if (!root.EndsWith("/"))
            {
                root += "/";
            }
            return root + HandlerFolder + "/" + type.FullName + "," + type.Assembly.GetName().Name + ".ashx";
        }
    }
}
