public partial class ProCode_Vip_ScoreDiscountInput
{
    protected global::System.Web.UI.WebControls.DropDownList ddlVipType;

    protected global::System.Web.UI.WebControls.TextBox txtAccNum;

    protected global::System.Web.UI.WebControls.TextBox txtAccDisc;

    protected global::System.Web.UI.WebControls.TextBox txtMemo;
}
