public partial class ProCode_Rtm_DuductItemCopy
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::Controls_UCBranchNo ucWarehouse;
    protected global::Controls_UCBaseCode txtItemCls;
    protected global::Controls_UCBaseCode txtItemBrand;
    protected global::System.Web.UI.WebControls.Button btnSave;
    protected global::System.Web.UI.WebControls.Button btnClose;
    protected global::System.Web.UI.WebControls.TextBox hidSave;
}
