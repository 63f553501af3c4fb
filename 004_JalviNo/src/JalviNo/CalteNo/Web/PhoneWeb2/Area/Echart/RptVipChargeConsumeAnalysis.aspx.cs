/*
 * Declares the page class on System.Web.UI.Page with a Page_Load whose body is blank, so the load
 * stage of each request adds no server logic from this code.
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
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Echart
{
    public class RptVipChargeConsumeAnalysis : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
