/*
 * Binds this page to System.Web.UI.Page with a Page_Load handler that holds no statements, so
 * loading runs nothing here.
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
using JalviNo.CalteNo.WebApi.Models;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.Entity;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Pur
{
    public class MPOSheetQuery : System.Web.UI.Page
    {
        /// <summary>
        /// Code added here runs on every request, postbacks included, unless it is guarded by
        /// IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
