/*
 * Derives the page class from System.Web.UI.Page with a Page_Load handler that has no statements,
 * so no server code runs on load.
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
using JalviNo.CalteNo.WebApi.Models;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.Entity;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Main
{
    public class RptAnalysis : System.Web.UI.Page
    {
        /// <summary>
        /// Any code added here runs on every request, postbacks included, unless it sits behind an
        /// IsPostBack check.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
