/*
 * Subclasses System.Web.UI.Page with a Page_Load handler containing no statements, so each request
 * passes the load stage without server work from here.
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

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt
{
    /// <summary>
    /// A fresh instance handles each request, so fields added here hold no state from one request
    /// to the next.
    /// </summary>
    public class RptGoodSalesOrder : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
