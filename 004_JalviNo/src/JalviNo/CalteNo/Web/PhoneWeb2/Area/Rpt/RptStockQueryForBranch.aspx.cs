/*
 * Declares the page class on System.Web.UI.Page with a Page_Load handler containing no statements,
 * so no server logic runs on load.
 */
using System;
using System.Transactions;
using EVMETOR.ISHOP4.DAL;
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
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application;
using JalviNo.CalteNo.Web.PhoneWeb2.Utility;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt
{
    /// <summary>
    /// Each request gets its own instance, so fields added here keep no values between requests.
    /// </summary>
    public class RptStockQueryForBranch : System.Web.UI.Page
    {
        /// <summary>
        /// Code placed here runs on postbacks as well unless guarded by IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        
    }
}
