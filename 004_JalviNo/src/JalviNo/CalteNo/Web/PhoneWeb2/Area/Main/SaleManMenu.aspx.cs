/*
 * Subclasses System.Web.UI.Page and gives it a Page_Load handler with no statements, so requests
 * to this page run no server-side code from this class.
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
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Entity;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Main
{
    public class SaleManMenu : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
