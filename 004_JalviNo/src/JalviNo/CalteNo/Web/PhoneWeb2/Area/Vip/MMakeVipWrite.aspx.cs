/*
 * Binds the page to System.Web.UI.Page with a Page_Load whose body is blank, so a request runs no
 * server code from this class.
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
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DALFactory;

namespace JalviNo.CalteNo.Web.PhoneWeb2.Area.Vip
{
    public class MMakeVipWrite : System.Web.UI.Page
    {
        /// <summary>
        /// Work placed here repeats on every postback unless guarded by IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
         
        }

        
    }
}
