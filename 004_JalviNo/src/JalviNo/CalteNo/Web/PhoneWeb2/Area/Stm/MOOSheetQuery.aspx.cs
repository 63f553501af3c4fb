/*
 * Declares the page class on System.Web.UI.Page with a Page_Load that holds no statements, so no
 * server logic runs on load.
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
using JalviNo.CalteNo.WebApi.Models;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.Entity;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Stm
{
    public class MOOSheetQuery : System.Web.UI.Page
    {
        /// <summary>
        /// Statements added here execute on every request, postbacks included, unless wrapped in an
        /// IsPostBack check.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
