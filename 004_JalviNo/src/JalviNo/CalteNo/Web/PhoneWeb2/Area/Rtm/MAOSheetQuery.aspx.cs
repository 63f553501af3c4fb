/*
 * Declares the page on System.Web.UI.Page with a Page_Load containing no statements, so loading
 * runs no server logic here.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.WebApi.Models;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.Entity;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Common;
using EVMETOR.ISHOP4.BLL;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Rtm
{
    public class MAOSheetQuery : System.Web.UI.Page
    {
        /// <summary>
        /// Statements placed here run on every request, postbacks included, unless wrapped in
        /// IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
