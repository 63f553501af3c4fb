/*
 * Derives from System.Web.UI.Page with a Page_Load handler that has no statements, so the load
 * stage runs nothing defined in this class.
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
    public class VipAnalysis : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

      
    }
}
