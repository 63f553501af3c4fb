public partial class ProCode_Bas_ItemOutDis
{
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;

    protected global::System.Web.UI.WebControls.RadioButtonList rdoItemState;

    protected global::System.Web.UI.WebControls.DropDownList ddlTreeSelect;

    protected global::System.Web.UI.WebControls.TreeView TVItemType;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnOut;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnRecover;

    protected global::System.Web.UI.HtmlControls.HtmlInputText hideFileName;

    protected global::System.Web.UI.HtmlControls.HtmlInputFile fileUploadItemNo;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnImport;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnExport;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnPrint;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnSet;

    protected global::System.Web.UI.HtmlControls.HtmlButton btnReturn;

    protected global::System.Web.UI.WebControls.TextBox hidChkRow;

    protected global::Controls_UCBaseCode ucCls;

    protected global::Controls_UCBaseCode ucBrand;

    protected global::Controls_UCBaseCode txtSupNo;

    protected global::Controls_UCBaseCode txtItemNo;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow trYearSeason;

    protected global::Controls_UCBaseCode ucYear;

    protected global::Controls_UCBaseCode ucSeason;

    protected global::System.Web.UI.WebControls.TextBox txtMonth;

    protected global::Controls_UCCalendar txtBuildDate;

    protected global::System.Web.UI.WebControls.Button btnQuery;

    protected global::EVMETOR.WebControl.GridViewEx gvOrderList;
}
