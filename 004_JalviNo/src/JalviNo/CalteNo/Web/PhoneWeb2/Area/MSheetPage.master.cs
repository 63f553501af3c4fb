/*
 * Defines a master page class whose Page_Load has no statements; its role is to expose three
 * content regions of the layout as fields.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using JalviNo.CalteNo.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.Common;


namespace JalviNo.CalteNo.Web.PhoneWeb2.Area
{
    public class MSheetPage : System.Web.UI.MasterPage
    {
        /// <summary>
        /// ASP.NET assigns each of these fields to the markup control whose ID matches the field
        /// name.
        /// </summary>
        protected ContentPlaceHolder search;
        protected ContentPlaceHolder detail;
        protected ContentPlaceHolder scripts;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
