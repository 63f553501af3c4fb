/*
 * Declares the page on System.Web.UI.Page with a Page_Load containing no statements, so loading
 * runs nothing from this class.
 */
using System;
using System.Web;
using System.Web.UI;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.WebApi.Models;
using System.Web.Script.Serialization;
using EVMETOR.Common;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Vip
{
    public class MRptVipSaleQuery : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }
    }
}
