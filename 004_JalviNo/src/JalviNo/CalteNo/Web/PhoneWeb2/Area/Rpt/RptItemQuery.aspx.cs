/*
 * Declares a System.Web.UI.Page subclass whose Page_Load has no statements, so a request runs no
 * server code from this class.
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
using System.Transactions;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt
{
    public class RptItemQuery : System.Web.UI.Page
    {
        /// <summary>
        /// Anything added here would also run on postbacks unless it is placed behind an IsPostBack
        /// test.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
