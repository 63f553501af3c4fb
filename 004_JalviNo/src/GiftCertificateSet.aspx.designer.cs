public partial class ProCode_Prc_GiftCertificateSet
{
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;

    protected global::System.Web.UI.HtmlControls.HtmlTable mainTB;

    protected global::System.Web.UI.WebControls.TreeView TVItemType;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnQuery;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnInsert;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnModify;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnCopy;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnDelete;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnPrint;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnSet;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnReturn;

    protected global::System.Web.UI.WebControls.TextBox hidGiftNo;

    protected global::System.Web.UI.WebControls.Image Image3;

    protected global::Controls_UCOperDate txtOperDate;

    protected global::System.Web.UI.WebControls.TextBox txtCertCode;

    protected global::System.Web.UI.WebControls.DropDownList ddlSendStatus;

    protected global::System.Web.UI.WebControls.DropDownList ddlUsedScene;

    protected global::System.Web.UI.WebControls.TextBox txtMemo;

    protected global::System.Web.UI.WebControls.Image Image4;

    protected global::EVMETOR.WebControl.GridViewEx gvList;
}
