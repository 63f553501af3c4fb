//------------------------------------------------------------------------------
// The controls of AccountingCode.aspx that its code uses (the page had no designer file).
//------------------------------------------------------------------------------

public partial class ProCode_Bas_AccountingCode
{
    protected global::System.Web.UI.WebControls.TreeView TVItemType;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnModify;
    protected global::System.Web.UI.HtmlControls.HtmlButton btnDelete;
    protected global::System.Web.UI.WebControls.Button btnRefresh;
    protected global::EVMETOR.WebControl.GridViewEx gvItemFabric;
    protected global::System.Web.UI.WebControls.TextBox hidClsNo;
    protected global::System.Web.UI.WebControls.TextBox hidPayType;
    protected global::System.Web.UI.WebControls.Label lbItemCls;
    protected global::System.Web.UI.WebControls.TextBox txtPayWay;
    protected global::System.Web.UI.WebControls.TextBox txtPayName;
    protected global::System.Web.UI.WebControls.TextBox txt_rate;
    protected global::System.Web.UI.WebControls.TextBox txtMemo;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trJf;
    protected global::System.Web.UI.WebControls.CheckBox cbxJf_flag;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trJk;
    protected global::System.Web.UI.WebControls.CheckBox cbxJk_flag;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl jk_tips;
    protected global::System.Web.UI.HtmlControls.HtmlTableCell tdAcc_flag;
    protected global::System.Web.UI.WebControls.CheckBox cbxAcc_Flag;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trOpenDrawerFlag;
    protected global::System.Web.UI.WebControls.CheckBox cbxOpenDrawerFlag;
    protected global::System.Web.UI.WebControls.CheckBox chkInsert;
    protected global::System.Web.UI.WebControls.Button btnSave;
}
