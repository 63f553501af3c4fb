/*
 * Declares a master page class with a Page_Load that does nothing; it exposes the layout's three
 * content regions as protected fields.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area
{
    public class MSheetQueryPage : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Each field is set by ASP.NET to the markup control with the same ID.
        /// </summary>
        protected ContentPlaceHolder search;
        protected ContentPlaceHolder detail;
        protected ContentPlaceHolder scripts;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
