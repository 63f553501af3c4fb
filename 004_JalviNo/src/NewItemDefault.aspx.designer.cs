public partial class ProCode_Bas_NewItemDefault
{
    protected global::System.Web.UI.WebControls.Button btnSave;
    protected global::System.Web.UI.WebControls.Button btnDefault;
    protected global::System.Web.UI.WebControls.Button Button2;
}
