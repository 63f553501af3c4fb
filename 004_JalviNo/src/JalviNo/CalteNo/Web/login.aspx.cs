/*
 * Builds the admin login page's two logo images by reading PNG files from the server and setting
 * them inline as base64 data URIs on the image controls.
 */
using JalviNo.CalteNo.Common;
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace JalviNo.CalteNo.Web
{
    public partial class AdminLogin : Page
    {
        /// <summary>
        /// Relative to the application root, since Page_Load resolves both paths with
        /// Server.MapPath.
        /// </summary>
        public readonly string evmetorLogoPath = "Images/main_title_evmetor.png";
        public readonly string logoPath = "Images/login_title_logo.png";

        /// <summary>
        /// Runs on every request, postbacks included, so both files are read each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //图片
            PageLogo.Src = String.Format("data:image/png;base64,{0}", FileOper.GetFileBase64String(Server.MapPath(logoPath)));
            EvmetorLogo.Src = String.Format("data:image/png;base64,{0}", FileOper.GetFileBase64String(Server.MapPath(evmetorLogoPath)));

        }

    }
}
