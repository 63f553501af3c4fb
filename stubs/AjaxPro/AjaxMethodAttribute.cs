// Stands in for AjaxPro: the attribute that marks a public method of a page as callable from the browser.
using System;

namespace AjaxPro
{
    /// <summary>
    /// Marks a public method as callable through the AjaxPro handler (ajaxpro/*.ashx).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class AjaxMethodAttribute : Attribute
    {
    }
}
