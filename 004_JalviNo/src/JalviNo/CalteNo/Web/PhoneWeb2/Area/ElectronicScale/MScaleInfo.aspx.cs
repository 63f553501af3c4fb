/*
 * Subclasses System.Web.UI.Page with a Page_Load that contains no statements, so loading the page
 * runs nothing from this class.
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

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.ElectronicScale
{
    public class MScaleInfo : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
