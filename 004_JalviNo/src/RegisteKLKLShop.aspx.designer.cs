public partial class ProCode_Rtm_RegisteKLKLShop
{
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnInsert;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnModify;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnDelete;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnPrint;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnSet;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnReturn;
    protected global::System.Web.UI.WebControls.TextBox hidOpenUrl;
    protected global::System.Web.UI.WebControls.TextBox hidSheet_No;
    protected global::System.Web.UI.WebControls.TextBox hidApprove_Flag;
    protected global::System.Web.UI.WebControls.TextBox hidOrder_Status;
    protected global::System.Web.UI.WebControls.TextBox txtKeyword;
    protected global::System.Web.UI.WebControls.Button btnQuery;
    protected global::EVMETOR.WebControl.GridViewEx gvKLKLList;
    protected global::System.Web.UI.WebControls.Panel modalPanel;
    protected global::System.Web.UI.WebControls.Panel panelHeader;
    protected global::System.Web.UI.WebControls.Label lblClsTitle;
    protected global::Controls_UCBranchNo txtBranchNo;
    protected global::System.Web.UI.WebControls.TextBox txtShopID;
    protected global::System.Web.UI.WebControls.TextBox txtMemo;
    protected global::System.Web.UI.WebControls.CheckBox chkInsert;
    protected global::System.Web.UI.WebControls.Label lbInfo;
    protected global::System.Web.UI.WebControls.Button btnSave;
    protected global::System.Web.UI.WebControls.Button btnClose;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender;
    protected global::System.Web.UI.WebControls.TextBox hidIsNew;
    protected global::System.Web.UI.WebControls.TextBox hidBranchNo;
    protected global::System.Web.UI.WebControls.TextBox hidShopId;
    protected global::System.Web.UI.WebControls.TextBox hidGvColIndex;
}
