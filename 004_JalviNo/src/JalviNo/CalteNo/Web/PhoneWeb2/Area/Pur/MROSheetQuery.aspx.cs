/*
 * Declares the page class on System.Web.UI.Page with a Page_Load that has no statements, so
 * loading runs no logic here.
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
using JalviNo.CalteNo.WebApi.Models;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Pur
{
    public class MROSheetQuery : System.Web.UI.Page
    {
        /// <summary>
        /// Statements added here would run on postbacks as well as first loads unless placed behind
        /// IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
