/*
 * Binds this page to System.Web.UI.Page with a Page_Load handler containing no statements, so the
 * load stage runs nothing defined here.
 */
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt
{
    public class RptSaleAnalysisForBigClass : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        
    }
}
