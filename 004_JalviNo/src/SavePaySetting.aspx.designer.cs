public partial class ProCode_Vip_SavePaySetting
{
    protected global::System.Web.UI.WebControls.CheckBox chkEnableSavePay;

    protected global::System.Web.UI.WebControls.DropDownList ddlVipType;

    protected global::System.Web.UI.WebControls.RadioButton rdoCls;

    protected global::System.Web.UI.WebControls.RadioButton rdoBrand;

    protected global::Controls_UCBaseCode ucItemCls;

    protected global::Controls_UCBaseCode ucItemBrand;

    protected global::System.Web.UI.WebControls.TextBox txtPayRate;

    protected global::System.Web.UI.WebControls.TextBox hidDelTypeNo;

    protected global::System.Web.UI.WebControls.GridView gvPaySet;

    protected global::System.Web.UI.WebControls.Button btnSave;
}
