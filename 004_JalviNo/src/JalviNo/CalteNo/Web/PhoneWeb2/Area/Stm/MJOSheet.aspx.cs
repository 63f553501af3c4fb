/*
 * Binds this page to System.Web.UI.Page with a Page_Load handler whose body is blank, so no server
 * code runs on load.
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
using JalviNo.CalteNo.Common;
using EVMETOR.ISHOP4.DAL;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Stm
{
    public class MJOSheet : System.Web.UI.Page
    {
        /// <summary>
        /// Work added here would repeat on each postback unless placed behind an IsPostBack test.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
