/*
 * Subclasses System.Web.UI.Page with a Page_Load that holds no statements, so the load stage runs
 * no server code here.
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
    public class RptSellManTargetAnalysis : System.Web.UI.Page
    {
        /// <summary>
        /// Code added here runs on first loads and postbacks alike unless checked against
        /// IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
