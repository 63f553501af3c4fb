public partial class ProCode_Rtm_RebatePercentage
{
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.WebControls.TextBox hidGGNO;
    protected global::System.Web.UI.WebControls.TextBox hidBFNO;
    protected global::System.Web.UI.WebControls.TextBox hidBFFileName;
    protected global::System.Web.UI.WebControls.TextBox hidBFExistNames;
    protected global::System.Web.UI.WebControls.RadioButton RadioButton5;
    protected global::System.Web.UI.WebControls.RadioButton RadioButton6;
    protected global::Controls_UCOperDate ucOperDateStart;
    protected global::Controls_UCBranchNo ucWarehouse;
    protected global::System.Web.UI.WebControls.TextBox txtRunDay;
    protected global::System.Web.UI.WebControls.Button btnSave;
}
