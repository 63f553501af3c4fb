/*
 * Subclasses System.Web.UI.Page with a Page_Load handler whose body holds no statements, so no
 * server work happens on load.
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
    public class MPISheet : System.Web.UI.Page
    {
        /// <summary>
        /// Statements added here execute on every request, postbacks too, unless placed inside an
        /// IsPostBack test.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
