/*
 * Binds this page to System.Web.UI.Page with a Page_Load containing no statements, so a request
 * runs no server code from here.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using JalviNo.CalteNo.WebApi.Models;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Domain;
using JalviNo.CalteNo.Common;
namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Wsm
{
    public class MSSSheetQuery : System.Web.UI.Page
    {
        /// <summary>
        /// Statements placed here repeat on every postback unless wrapped in IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
