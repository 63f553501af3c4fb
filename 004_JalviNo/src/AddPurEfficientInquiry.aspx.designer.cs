public partial class ProCode_Pur_Supplier
{
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.WebControls.DropDownList ddlTreeSelect;
    protected global::System.Web.UI.WebControls.TreeView TVItemType;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnInsert;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnModify;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnCopy;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnDelete;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnPrint;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnExport;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnSet;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnReturn;
    protected global::System.Web.UI.WebControls.TextBox hidItemN0;
    protected global::System.Web.UI.WebControls.TextBox hidParentCls;
    protected global::System.Web.UI.WebControls.TextBox hidPageIndex;
    protected global::System.Web.UI.WebControls.HiddenField hidClsPPSup;
    protected global::System.Web.UI.WebControls.TextBox txtItemNo;
    protected global::System.Web.UI.WebControls.Button btnQuery;
    protected global::EVMETOR.WebControl.GridViewEx gvOrderList;
    protected global::System.Web.UI.WebControls.Button btnRefresh;
}
