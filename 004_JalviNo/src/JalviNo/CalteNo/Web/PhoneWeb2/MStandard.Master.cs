/*
 * Defines a master page whose Page_Load has no statements; it exposes the layout's head, body and
 * scripts regions and its form as fields.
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
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.Web.PhoneWeb2
{
    public class MStandard : System.Web.UI.MasterPage
    {
        /// <summary>
        /// ASP.NET assigns each field to the markup control whose ID equals the field name, so the
        /// two must be renamed together.
        /// </summary>
        protected ContentPlaceHolder head;
        protected HtmlForm form1;
        protected ContentPlaceHolder body;
        protected ContentPlaceHolder scripts;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
