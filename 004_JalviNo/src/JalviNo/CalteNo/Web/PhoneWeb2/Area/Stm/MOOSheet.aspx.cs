/*
 * Subclasses System.Web.UI.Page with a Page_Load containing no statements, so loading the page
 * runs no server code from this class.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.WebApi.Models;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Common;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.DALFactory;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Stm
{
    public class MOOSheet : System.Web.UI.Page
    {
        /// <summary>
        /// Anything added here also runs on postbacks unless guarded by IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        
        }
    }
}
