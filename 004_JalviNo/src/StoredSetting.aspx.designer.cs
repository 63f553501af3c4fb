public partial class ProCode_Vip_StoredSetting
{
    protected global::System.Web.UI.WebControls.RadioButton rdoJCAllowAllY;
    protected global::System.Web.UI.WebControls.RadioButton rdoJCAllowAllN;
    protected global::System.Web.UI.WebControls.RadioButton rdoJCConsumePrintSaleManY;
    protected global::System.Web.UI.WebControls.RadioButton rdoJCConsumePrintSaleManN;
    protected global::System.Web.UI.WebControls.RadioButton rdoJCCustomRechargeY;
    protected global::System.Web.UI.WebControls.RadioButton rdoJCCustomRechargeN;
    protected global::System.Web.UI.WebControls.RadioButton rdoAllowTFCustomSaleY;
    protected global::System.Web.UI.WebControls.RadioButton rdoAllowTFCustomSaleN;
    protected global::System.Web.UI.WebControls.RadioButton rdoJCConsumePrintWorkerY;
    protected global::System.Web.UI.WebControls.RadioButton rdoJCConsumePrintWorkerN;
    protected global::System.Web.UI.WebControls.RadioButton rdoPresellChangePriceY;
    protected global::System.Web.UI.WebControls.RadioButton rdoPresellChangePriceN;
    protected global::System.Web.UI.WebControls.RadioButton rdoXCreverseY;
    protected global::System.Web.UI.WebControls.RadioButton rdoXCreverseN;
    protected global::System.Web.UI.WebControls.RadioButton rdoJCReturnSHPY;
    protected global::System.Web.UI.WebControls.RadioButton rdoJCReturnSHPN;
    protected global::System.Web.UI.WebControls.Button btnSave;
    protected global::System.Web.UI.WebControls.Button btnClose;
}
