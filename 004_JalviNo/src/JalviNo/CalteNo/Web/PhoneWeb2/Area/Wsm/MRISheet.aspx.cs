/*
 * Derives from System.Web.UI.Page with a Page_Load handler that holds no statements, so a request
 * runs no server code here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using JalviNo.CalteNo.Common;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.WebApi.Models;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.Entity;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.BLL;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Wsm
{
    public class MRISheet : System.Web.UI.Page
    {
        /// <summary>
        /// Code added here runs on postbacks too unless guarded by IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
