//------------------------------------------------------------------------------
// The controls of ChangeFiles.aspx that its code uses (the page had no designer file).
//------------------------------------------------------------------------------

public partial class ProCode_Adm_ChangeFiles
{
    protected global::EVMETOR.WebControl.GridViewEx gvFileList;
    protected global::System.Web.UI.WebControls.TextBox hidPath;
}
