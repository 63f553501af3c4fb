public partial class ProCode_Bas_BasItemListApp
{
    protected global::System.Web.UI.WebControls.HiddenField IsDemoAndOver;
    protected global::System.Web.UI.WebControls.HiddenField hidMenuId;
    protected global::System.Web.UI.WebControls.HiddenField hideBranch;
    protected global::System.Web.UI.WebControls.HiddenField hidClsPPSup;
    protected global::System.Web.UI.WebControls.TextBox hidItemN0;
    protected global::System.Web.UI.WebControls.TextBox hidParentCls;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Hnew_item_app;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnInsert;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnClothesAdd;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnModify;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnDelete;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnApprove;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnImport;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnExport;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnPrint;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnSet;
    protected global::System.Web.UI.WebControls.TextBox txtItemNo;
    protected global::System.Web.UI.WebControls.Button btnQuery;
    protected global::System.Web.UI.WebControls.Button btnRefresh;
    protected global::System.Web.UI.WebControls.Button hidbtnNext;
    protected global::System.Web.UI.WebControls.Button hidbtnOn;
    protected global::System.Web.UI.WebControls.DropDownList ddlTreeSelect;
    protected global::System.Web.UI.WebControls.TreeView TVItemType;
    protected global::EVMETOR.WebControl.GridViewEx gvOrderList;
}
