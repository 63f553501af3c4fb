// 设计器字段：页面代码用到的控件（YZSystemSettingNew.aspx）
public partial class ProCode_Weixin_YZSystemSettingNew
{
    protected global::System.Web.UI.WebControls.TextBox txtAppID;
    protected global::System.Web.UI.WebControls.TextBox txtAppSecert;
    protected global::System.Web.UI.WebControls.TextBox txtBranchNo;
    protected global::System.Web.UI.WebControls.TextBox txtToken;
    protected global::System.Web.UI.WebControls.Button btnToken;
    protected global::System.Web.UI.WebControls.Button btnSave;
    protected global::System.Web.UI.WebControls.Button btnDefault;
}
