public partial class ProCode_Adm_BranchPaySetting
{
    protected global::Controls_UCBranchNo txtBranchNo;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div6;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div8;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div9;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div10;
    protected global::System.Web.UI.WebControls.RadioButton rdoZfb1;
    protected global::System.Web.UI.WebControls.RadioButton rdoZfb2;
    protected global::System.Web.UI.WebControls.CheckBox UseAliPayAuthorization;
    protected global::System.Web.UI.WebControls.CheckBox ckSpayFaceFirst;
    protected global::System.Web.UI.WebControls.CheckBox cbxISYZFPrint;
    protected global::System.Web.UI.WebControls.DropDownList ddlDisMode;
    protected global::System.Web.UI.WebControls.TextBox txtAppID;
    protected global::System.Web.UI.WebControls.TextBox txtAppsecret;
    protected global::System.Web.UI.WebControls.TextBox txtFaceAppId;
    protected global::System.Web.UI.WebControls.TextBox txtKEY;
    protected global::System.Web.UI.WebControls.TextBox txtMD5KEY;
    protected global::System.Web.UI.WebControls.TextBox txtMD5KEYNew;
    protected global::System.Web.UI.WebControls.TextBox txtOpenid;
    protected global::System.Web.UI.WebControls.TextBox txtPartnerID;
    protected global::System.Web.UI.WebControls.TextBox txtPayName;
    protected global::System.Web.UI.WebControls.TextBox txtPrivateKey;
    protected global::System.Web.UI.WebControls.TextBox txtPublicKey;
    protected global::System.Web.UI.WebControls.TextBox txtSYZappid;
    protected global::System.Web.UI.WebControls.TextBox txtShopno;
    protected global::System.Web.UI.WebControls.TextBox txtWAPI;
    protected global::System.Web.UI.WebControls.TextBox txtWAddr;
    protected global::System.Web.UI.WebControls.TextBox txtWGZH;
    protected global::System.Web.UI.WebControls.TextBox txtWSHH;
    protected global::System.Web.UI.WebControls.TextBox txtWZSHH;
    protected global::System.Web.UI.WebControls.TextBox txtYZFPrintNum;
    protected global::System.Web.UI.WebControls.TextBox txtYZFSHH;
    protected global::System.Web.UI.WebControls.Button btnQuery;
    protected global::System.Web.UI.WebControls.Button btnSave;
}
