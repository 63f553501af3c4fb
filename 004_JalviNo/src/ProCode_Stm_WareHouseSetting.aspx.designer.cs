// 设计器字段：页面代码用到的控件（ProCode_Stm_WareHouseSetting.aspx）
public partial class ProCode_Stm_WareHouseSetting
{
    protected global::System.Web.UI.WebControls.RadioButton rdoPDorZCbyHeadY;
    protected global::System.Web.UI.WebControls.RadioButton rdoPDorZCbyHeadN;
    protected global::System.Web.UI.WebControls.RadioButton rdoYPLinkageY;
    protected global::System.Web.UI.WebControls.RadioButton rdoYPLinkageN;
    protected global::System.Web.UI.WebControls.RadioButton rdoStoreY;
    protected global::System.Web.UI.WebControls.RadioButton rdoStoreN;
    protected global::System.Web.UI.WebControls.RadioButton rdoTips1;
    protected global::System.Web.UI.WebControls.RadioButton rdoTips2;
    protected global::System.Web.UI.WebControls.CheckBox cbxTips;
    protected global::System.Web.UI.WebControls.RadioButton rdoStockQueryY;
    protected global::System.Web.UI.WebControls.RadioButton rdoStockQueryN;
    protected global::System.Web.UI.WebControls.RadioButton rdoCHCheckQtyY;
    protected global::System.Web.UI.WebControls.RadioButton rdoCHCheckQtyN;
    protected global::System.Web.UI.WebControls.Button btnSave;
    protected global::System.Web.UI.WebControls.Button btnDefault;
}
