public partial class ProCode_Adm_FileOptimization
{
    protected global::System.Web.UI.HtmlControls.HtmlButton btnCheck;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnReturn;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lbDesc;
    protected global::System.Web.UI.WebControls.Label note;
    protected global::System.Web.UI.WebControls.CheckBox rd0;
    protected global::System.Web.UI.WebControls.Label lbItemNo;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnYH;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnAbnormal;
    protected global::System.Web.UI.WebControls.CheckBox rd1;
    protected global::System.Web.UI.WebControls.Label lbClase;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnYH1;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnAbnormal1;
    protected global::System.Web.UI.WebControls.CheckBox rd2;
    protected global::System.Web.UI.WebControls.Label lbBrand;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnYH2;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnAbnormal2;
    protected global::System.Web.UI.WebControls.CheckBox rd3;
    protected global::System.Web.UI.WebControls.Label lbSupper;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnYH3;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnAbnormal3;
    protected global::System.Web.UI.WebControls.CheckBox rd4;
    protected global::System.Web.UI.WebControls.Label lbClient;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnYH4;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnAbnormal4;
    protected global::System.Web.UI.WebControls.CheckBox rd5;
    protected global::System.Web.UI.WebControls.Label lbCombina;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnYH5;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnAbnormal5;
}
