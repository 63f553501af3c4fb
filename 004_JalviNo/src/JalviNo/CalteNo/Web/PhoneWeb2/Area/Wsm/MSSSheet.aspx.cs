/*
 * Derives the page from System.Web.UI.Page with a Page_Load handler whose body is blank, so
 * loading runs nothing from this class.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using JalviNo.CalteNo.WebApi.Models;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Domain;
using JalviNo.CalteNo.Common;
namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Wsm
{
    public class MSSSheet : System.Web.UI.Page
    {
        /// <summary>
        /// Code added here also runs on postbacks unless placed behind IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
