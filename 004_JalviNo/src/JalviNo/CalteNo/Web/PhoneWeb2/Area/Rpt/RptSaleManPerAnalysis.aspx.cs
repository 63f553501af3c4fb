/*
 * Derives from System.Web.UI.Page with a Page_Load handler that does nothing, so loading the page
 * runs no code from this class.
 */
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DAL;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt
{
    public class RptSaleManPerAnalysis : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        
    }
}
