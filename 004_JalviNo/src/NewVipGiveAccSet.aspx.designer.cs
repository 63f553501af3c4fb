public partial class ProCode_Vip_NewVipGiveAccSet
{
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;

    protected global::System.Web.UI.WebControls.DropDownList ddlviptype;

    protected global::System.Web.UI.WebControls.RadioButton radScoreY;

    protected global::System.Web.UI.WebControls.RadioButton radScoreN;

    protected global::System.Web.UI.WebControls.TextBox txtScoreVal;

    protected global::System.Web.UI.WebControls.Button btnSave;

    protected global::System.Web.UI.WebControls.Button btnCancel;
}
