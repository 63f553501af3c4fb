public partial class ProCode_Bas_ItemTaxNo
{
    protected global::System.Web.UI.UpdatePanel UpdatePanel2;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnInsert;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnModify;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnDelete;
    protected global::System.Web.UI.HtmlControls.HtmlInputText hideFileName;
    protected global::System.Web.UI.HtmlControls.HtmlInputFile fileUploadItemNo;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnImport;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnReturn;
    protected global::System.Web.UI.WebControls.TextBox hidItemN0;
    protected global::System.Web.UI.WebControls.TextBox hidPageIndex;
    protected global::System.Web.UI.WebControls.HiddenField hidMenuId;
    protected global::System.Web.UI.WebControls.TextBox txtItemNo;
    protected global::System.Web.UI.WebControls.Button btnQuery;
    protected global::EVMETOR.WebControl.GridViewEx gvOrderList;
}
