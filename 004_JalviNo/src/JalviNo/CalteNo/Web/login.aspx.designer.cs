namespace JalviNo.CalteNo.Web
{
    public partial class AdminLogin
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlImage PageLogo;

        protected global::System.Web.UI.HtmlControls.HtmlImage EvmetorLogo;

        protected global::System.Web.UI.WebControls.TextBox txtOperId;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.Button btnLogin;

        protected global::System.Web.UI.WebControls.Label lblMsg;
    }
}
