/*
 * Declares a System.Web.UI.Page subclass whose Page_Load contains no statements, so loading the
 * page runs no code from this class.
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
    public class MPISheetQuery : System.Web.UI.Page
    {
        /// <summary>
        /// Anything added here runs for both the first request and every postback unless checked
        /// against IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
