/*
 * Binds this page to System.Web.UI.Page with a Page_Load whose body is blank, so loading runs no
 * server logic from this class.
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
    public class MRISheetQuery : System.Web.UI.Page
    {
        /// <summary>
        /// Statements placed here repeat on each postback unless wrapped in IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
