//------------------------------------------------------------------------------
// The controls of ProCode_Wsm_Customer.aspx that its code uses (the page had no designer file).
//------------------------------------------------------------------------------

public partial class ProCode_Wsm_Customer
{
    protected global::System.Web.UI.WebControls.TreeView TVItemType;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnCopy;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnDelete;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnExport;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnModify;
    protected global::System.Web.UI.WebControls.Button btnQuery;
    protected global::System.Web.UI.WebControls.Button btnRefresh;
    protected global::EVMETOR.WebControl.GridViewEx gvOrderList;
    protected global::System.Web.UI.WebControls.TextBox hidItemN0;
    protected global::System.Web.UI.WebControls.TextBox hidParentCls;
    protected global::System.Web.UI.WebControls.TextBox txtItemNo;
}
