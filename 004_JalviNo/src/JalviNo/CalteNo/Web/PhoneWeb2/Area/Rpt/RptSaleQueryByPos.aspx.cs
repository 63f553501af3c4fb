/*
 * Declares the page on System.Web.UI.Page with a Page_Load handler holding no statements, so no
 * server logic runs on load.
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
using JalviNo.CalteNo.Infrastructure.Utility;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt
{
    public class RptSaleQueryByPos : System.Web.UI.Page
    {
        /// <summary>
        /// Statements placed here execute on postbacks too unless they sit behind an IsPostBack
        /// test.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
