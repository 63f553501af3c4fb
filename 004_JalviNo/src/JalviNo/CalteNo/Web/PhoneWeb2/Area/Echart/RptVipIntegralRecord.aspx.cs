/*
 * Subclasses System.Web.UI.Page and supplies a Page_Load handler without statements, so each
 * request passes through the load stage without any server work from this class.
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
    public class RptVipIntegralRecord : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
