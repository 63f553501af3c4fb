namespace JalviNo.CalteNo.Web
{
    public partial class AdminLogin
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlImage PageLogo;

        protected global::System.Web.UI.HtmlControls.HtmlImage EvmetorLogo;
    }
}
