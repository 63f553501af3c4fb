public partial class ProCode_Vip_JCPlan
{
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trToolbar;

    protected global::System.Web.UI.WebControls.TreeView TVItemType;

    protected global::System.Web.UI.WebControls.TextBox txtQuery;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnQuery;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnModify;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnDelete;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnSelect;

    protected global::System.Web.UI.WebControls.Button btnRefresh;

    protected global::System.Web.UI.WebControls.TextBox hidClsNo;

    protected global::System.Web.UI.WebControls.TextBox hidParent;

    protected global::System.Web.UI.WebControls.HiddenField hidMenuId;

    protected global::System.Web.UI.WebControls.HiddenField hidTreeSelectedValue;

    protected global::EVMETOR.WebControl.GridViewEx gvItemFabric;
}
