//------------------------------------------------------------------------------
// The controls of BusinessNavigation.aspx that its code uses (the page had no designer file).
//------------------------------------------------------------------------------

public partial class ProCode_Adm_BusinessNavigation
{
    protected global::System.Web.UI.WebControls.Literal literContent;
    protected global::System.Web.UI.WebControls.HiddenField hidMenu;
    protected global::System.Web.UI.WebControls.HiddenField hidIsShowRpt;
}
