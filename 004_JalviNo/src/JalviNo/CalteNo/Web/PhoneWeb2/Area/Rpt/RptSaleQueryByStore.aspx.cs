/*
 * Binds the page class to System.Web.UI.Page with a statement-free Page_Load, so requests run no
 * server code from here.
 */
using System;
using System.Transactions;
using EVMETOR.ISHOP4.DAL;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.Common;
using Aspose.Cells;
using JalviNo.CalteNo.Entity;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt
{
    public class RptSaleQueryByStore : System.Web.UI.Page
    {
        /// <summary>
        /// Work added here would repeat on each postback unless guarded by IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
