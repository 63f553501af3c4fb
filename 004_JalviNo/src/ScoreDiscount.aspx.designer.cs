public partial class ProCode_Vip_ScoreDiscount
{
    protected global::System.Web.UI.WebControls.Button btnInsert;

    protected global::System.Web.UI.WebControls.Button btnModify;

    protected global::System.Web.UI.WebControls.Button btnDelete;

    protected global::System.Web.UI.WebControls.Button btnRefresh;

    protected global::System.Web.UI.WebControls.Button btnPrint;

    protected global::System.Web.UI.WebControls.Button btnSet;

    protected global::System.Web.UI.WebControls.TextBox hidTypeId;

    protected global::System.Web.UI.WebControls.TextBox hidAccNum;

    protected global::EVMETOR.WebControl.GridViewEx gvScoreDiscount;
}
