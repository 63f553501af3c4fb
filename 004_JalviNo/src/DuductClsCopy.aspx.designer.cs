public partial class ProCode_Rtm_DuductClsCopy
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::System.Web.UI.ScriptManager ScriptManager1;

    protected global::System.Web.UI.UpdatePanel UpdatePanel1;

    protected global::System.Web.UI.WebControls.TextBox ucWarehouse;

    protected global::Controls_UCBaseCode txtItemCls;

    protected global::System.Web.UI.WebControls.Button btnSave;

    protected global::System.Web.UI.WebControls.Button btnClose;

    protected global::System.Web.UI.WebControls.TextBox hidSave;
}
