public partial class ProCode_Bas_UpdateZJM
{
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.HtmlControls.HtmlTable mainTB;
    protected global::System.Web.UI.WebControls.TreeView TVItemType;
    protected global::System.Web.UI.WebControls.Label lblTitle;
    protected global::System.Web.UI.WebControls.RadioButtonList rbl;
    protected global::System.Web.UI.WebControls.Button btn1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.RadioButtonList rb2;
    protected global::System.Web.UI.WebControls.Button btn2;
}
