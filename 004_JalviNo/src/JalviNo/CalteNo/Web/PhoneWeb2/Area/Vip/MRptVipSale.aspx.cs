/*
 * Subclasses System.Web.UI.Page with a Page_Load that holds no statements, so loading executes no
 * server logic from here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.WebApi.Models;
using EVMETOR.Common;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DALFactory;
using JalviNo.CalteNo.Infrastructure.RequestMode;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Vip
{
    public class MRptVipSale : System.Web.UI.Page
    {
        /// <summary>
        /// Code added here also runs on postbacks unless it sits behind an IsPostBack check.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }
    }
}
