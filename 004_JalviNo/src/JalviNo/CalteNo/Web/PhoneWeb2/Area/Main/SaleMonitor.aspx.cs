/*
 * Declares the page on System.Web.UI.Page with a Page_Load that holds no statements, so this class
 * adds no server logic to any request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Infrastructure.RequestMode;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.WebApi.Models;
using EVMETOR.Common;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Main
{
    public class SaleMonitor : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
