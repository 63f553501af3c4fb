/*
 * Derives from System.Web.UI.Page with a Page_Load handler holding no statements, so a request to
 * this page executes no code here.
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

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.ElectronicScale
{
    public class MTransferScale : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
