/*
 * Defines a master page whose Page_Load has no statements; it exposes the layout's form and four
 * content regions as fields.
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
using EVMETOR.ISHOP4.MODEL;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt
{
    public class MRpt : System.Web.UI.MasterPage
    {
        /// <summary>
        /// ASP.NET binds each field to the markup control whose ID equals the field name, so
        /// renaming one side breaks that link.
        /// </summary>
        protected HtmlForm form1;
        protected ContentPlaceHolder style;
        protected ContentPlaceHolder body;
        protected ContentPlaceHolder query;
        protected ContentPlaceHolder scripts;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
