public partial class ProCode_Vip_NewVipDefault
{
    protected global::Controls_UCBaseCode card_type;

    protected global::Controls_UCBaseCode sale_id;

    protected global::System.Web.UI.WebControls.RadioButtonList vip_sex;

    protected global::System.Web.UI.WebControls.TextBox pass;

    protected global::Controls_UCCalendar vip_start_date;

    protected global::Controls_UCCalendar vip_end_date;

    protected global::Controls_UCCalendar sav_start_date;

    protected global::Controls_UCCalendar sav_end_date;

    protected global::System.Web.UI.WebControls.TextBox vip_creditamt;

    protected global::System.Web.UI.WebControls.Button btnSave;

    protected global::System.Web.UI.WebControls.Button Button2;
}
