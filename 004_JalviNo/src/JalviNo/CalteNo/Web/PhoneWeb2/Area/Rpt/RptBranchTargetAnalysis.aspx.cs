/*
 * Derives the page class from System.Web.UI.Page with a Page_Load handler that holds no
 * statements, so no server code runs during load.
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
using JalviNo.CalteNo.Application;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Application.IService;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt
{
    /// <summary>
    /// A new instance serves each request, so any field added to this class keeps no value between
    /// requests.
    /// </summary>
    public class RptBranchTargetAnalysis : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
