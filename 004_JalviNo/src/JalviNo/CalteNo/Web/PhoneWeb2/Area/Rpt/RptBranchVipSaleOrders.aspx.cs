/*
 * Subclasses System.Web.UI.Page with a Page_Load handler containing no statements, so the page's
 * load stage runs nothing from this class.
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

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt
{
    public class RptBranchVipSaleOrders : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
