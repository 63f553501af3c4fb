/*
 * Derives from System.Web.UI.Page with a Page_Load handler that holds no statements, so loading
 * the page executes no server code from this class.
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
using JalviNo.CalteNo.WebApi.Models;
using JalviNo.CalteNo.Application;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Application.IService;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.Web.PhoneWeb2.Utility;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt
{
    /// <summary>
    /// A new instance serves every request, so any field added to this class holds no state across
    /// requests.
    /// </summary>
    public class RptStockQueryForCls : System.Web.UI.Page
    {
        /// <summary>
        /// Statements added here run on every request, postbacks included, unless wrapped in an
        /// IsPostBack check.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
