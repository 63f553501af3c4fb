public partial class ProCode_Vip_RptVipInfoQuery
{
    protected global::Controls_UCOperDate txtOperDate;

    protected global::Controls_UCBaseCode txtCardType;

    protected global::System.Web.UI.WebControls.TextBox txtCardId;

    protected global::Controls_UCBranchNo txtBranch;

    protected global::System.Web.UI.WebControls.TextBox txtCardNo;

    protected global::System.Web.UI.WebControls.TextBox txtTel;

    protected global::EVMETOR.WebControl.GridViewEx gvRpt;
}
