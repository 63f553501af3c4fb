public partial class ProCode_BasicMateria_ItemClass
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnInsert;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnModify;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnDelete;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnExport;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnSet;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnPrint;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnReturn;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnUpWxd;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnDownWxd;
    protected global::System.Web.UI.WebControls.TreeView TVItemType;
    protected global::System.Web.UI.WebControls.TextBox txtQuery;
    protected global::System.Web.UI.WebControls.Button btnQuery;
    protected global::System.Web.UI.WebControls.TextBox hidClsNo;
    protected global::System.Web.UI.WebControls.TextBox hidParentCls;
    protected global::System.Web.UI.WebControls.TextBox hidChkRow;
    protected global::EVMETOR.WebControl.GridViewEx gvItemCls;
    protected global::System.Web.UI.WebControls.Panel pnlInsert;
    protected global::System.Web.UI.WebControls.Label lblClsTitle;
    protected global::System.Web.UI.WebControls.Label lbItemCls;
    protected global::System.Web.UI.WebControls.TextBox txtClsNO;
    protected global::System.Web.UI.WebControls.TextBox txtClsName;
    protected global::System.Web.UI.WebControls.TextBox txtCompRate;
    protected global::System.Web.UI.WebControls.CheckBox chkDisplay_flag;
    protected global::System.Web.UI.WebControls.CheckBox chkInsert;
    protected global::System.Web.UI.WebControls.Button btnSave;
}
