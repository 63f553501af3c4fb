/*
 * Binds the page class to System.Web.UI.Page with a Page_Load handler containing no statements, so
 * loading runs no server code here.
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
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.WebApi.Models;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Main
{
    public class SheetMain : System.Web.UI.Page
    {
        /// <summary>
        /// Code placed here would run on both first loads and postbacks unless guarded by
        /// IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }       
    }
}
