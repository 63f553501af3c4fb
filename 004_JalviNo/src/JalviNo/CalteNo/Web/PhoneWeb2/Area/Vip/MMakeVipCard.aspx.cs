/*
 * Derives the page from System.Web.UI.Page with a Page_Load handler containing no statements, so
 * loading runs nothing from this class.
 */
using System;
using System.Web;
using System.Web.UI;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.Domain.Model;
using JalviNo.CalteNo.Infrastructure.ResponseMode;
using JalviNo.CalteNo.WebApi.Models;
using System.Web.Script.Serialization;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.DALFactory;
using EVMETOR.ISHOP4.WEBSERVICE.WebService;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Vip
{
    public class MMakeVipCard : System.Web.UI.Page
    {
        /// <summary>
        /// Code added here runs on postbacks as well unless placed behind IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

        
    }
}
