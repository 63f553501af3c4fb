/*
 * Subclasses System.Web.UI.Page with a Page_Load containing no statements, so a request passes the
 * load stage without server work here.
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
using EVMETOR.ISHOP4.DALFactory;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Wsm
{
    public class MSOSheet : System.Web.UI.Page
    {
        /// <summary>
        /// Code added here runs on first loads and postbacks alike unless placed behind an
        /// IsPostBack test.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
