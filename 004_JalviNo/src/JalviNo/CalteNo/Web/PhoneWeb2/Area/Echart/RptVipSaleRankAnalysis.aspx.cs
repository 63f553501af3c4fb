/*
 * Gives the page a System.Web.UI.Page base class and a Page_Load handler containing no statements,
 * so nothing in this class runs when a request loads the page.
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
    public class RptVipSaleRankAnalysis : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
