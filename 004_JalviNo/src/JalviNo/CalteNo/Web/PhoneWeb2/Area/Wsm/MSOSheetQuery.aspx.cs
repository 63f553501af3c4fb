/*
 * Declares the page class on System.Web.UI.Page with a Page_Load that holds no statements, so
 * loading runs no server code.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using JalviNo.CalteNo.WebApi.Models;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.BLL;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Wsm
{
    public class MSOSheetQuery : System.Web.UI.Page
    {
        /// <summary>
        /// Anything added here executes on every request, postbacks included, unless guarded by an
        /// IsPostBack check.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
