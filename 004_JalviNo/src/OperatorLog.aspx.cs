/*
 * Searches, deletes and prints operator log entries on a page with a paged grid. The first request
 * fills default filters: a date range that ends today and starts a configured number of days back.
 * Query resets paging and sorting before rebinding. gvRpt_Bind loads the column layout for the
 * menu and operator, then fetches results through GetOperLog, which turns the filter boxes into
 * wildcard patterns and a date range. Print runs GetOperLog again with a fresh paging model, puts
 * the report object into session and opens ReportShow.aspx in a new window.
 */
using EVMETOR.ISHOP4.BLL;
using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing.Printing;
using EVMETOR.ISHOP4.MODEL;

public class ProCode_Adm_OperatorLog : BasePage
{

    #region Controls

    protected UpdatePanel UpdatePanel1;
    protected HtmlButton btnQuery;
    protected HtmlButton btnDelect;
    protected HtmlButton btnSet;
    protected HtmlButton btnPrint;
    protected HtmlButton btnReturn;
    protected TextBox hidFlowId;
    protected System.Web.UI.WebControls.Image Image3;
    protected Controls_UCOperDate ucDate;
    protected Controls_UCBaseCode txtOperId;
    protected Controls_UCBaseCode txtBranch;
    protected TextBox txtTranNo;
    protected TextBox txtDescription;
    protected System.Web.UI.WebControls.Image Image4;
    protected EVMETOR.WebControl.GridViewEx gvRpt;

    #endregion

    #region Definitions

    private SYSOperatorLogBll _objOperLogBll = new SYSOperatorLogBll();
    private SYSColumnsBll _objColumnBll = new SYSColumnsBll();
    private CommReport objprint = new CommReport();

    #endregion


    #region EventHandler
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // The client check receives the hidden flow-id box's client id. When it returns false,
            // the click is cancelled and no delete postback happens.
            btnDelect.Attributes.Add("onclick", "if(!RunCheckDelectLog('" + this.hidFlowId.ClientID + "')) return false;");
            string day2 = PubClass.GetSystemValue("Report_Query_day");
            if (day2 != "")
            {
                this.ucDate.Text = System.DateTime.Now.AddDays(-Convert.ToDouble(day2)).ToString("yyyy-MM-dd");
            }
            else
            {
                this.ucDate.Text = System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            }
            ucDate.Text2 = System.DateTime.Now.ToString("yyyy-MM-dd");
            gvRpt.ResetEmptyData();
        }
        RegisterJs("SetDivHegith(5, '', 'divQuery')", this.Page);
        // Both scripts are registered again on every request, and the grid is addressed by its
        // rendered client id.
        RegisterJs2("", "SetHeader('div_RootHeader','ctl00_MPContent_gvRpt', 'divQuery')", this.Page);
    }

    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // A new search starts on the first page and drops any previous sort before rebinding.
        this.gvRpt.CurrentPageIndex = 0;
        this.gvRpt.Attributes["SortExpression"] = null;
        this.gvRpt.Attributes["SortDirection"] = null;
        this.gvRpt.DataTableBing();
    }

    protected void gvRpt_Bind()
    {
        //调用列的绑定
        ColumnsSetting.GetSettings(Request["menuId"].Trim(), 1, GVar.OperId, gvRpt);
        // The paging model carries the grid's paging state into the query; SetPagingModel writes
        // it back to the grid afterwards.
        PagingBase PageModel = ColumnsSetting.GetPagingModel(gvRpt);
        GetOperLog(PageModel);
        ColumnsSetting.SetPagingModel(PageModel, gvRpt);
    }

    #endregion

    #region Others Methods

    public PagingBase GetOperLog(PagingBase pageModel)
    {
        EVMETOR.ISHOP4.MODEL.RptQuery model = new EVMETOR.ISHOP4.MODEL.RptQuery();
        // An empty filter becomes "%" and matches everything. Operator and branch use a prefix
        // match (text + "%"); transaction number and description use a contains match ("%" + text
        // + "%"). The empty check looks at untrimmed text, so a box with only spaces trims to ""
        // and also yields "%" (or "%%").
        model.OperId = this.txtOperId.objNo.Text == ""? "%" : this.txtOperId.objNo.Text.Trim() + "%";
        model.BranchNo = this.txtBranch.objNo.Text == "" ? "%" : this.txtBranch.objNo.Text.Trim() + "%";
        model.TranNo = this.txtTranNo.Text == "" ? "%" : "%" + this.txtTranNo.Text.Trim() + "%";
        model.Description =  this.txtDescription.Text == "" ? "%" : "%" + this.txtDescription.Text.Trim() + "%";
        if (this.ucDate.Text != "")
        {
            model.BeginDate = Convert.ToDateTime(this.ucDate.Text);
        }
        if (this.ucDate.Text2 != "")
        {
            // The end date is extended to 23:59:59.997 of that day so that entries from the whole
            // end day are included. The start date is converted as given, which puts it at
            // midnight.
            model.EndDate = Convert.ToDateTime(DateTime.Parse(this.ucDate.Text2).ToString("yyyy-MM-dd") + " 23:59:59.997");
        }

        // The login branch number travels in the query model's SheetNo field.
        model.SheetNo = GVar.LoginBranchNo;
        EVMETOR.ISHOP4.BLL.RptQueryBll bll = new EVMETOR.ISHOP4.BLL.RptQueryBll();
        pageModel = bll.GetOperLog(model, pageModel);
        return pageModel;
    }

    #endregion
    protected void btnSet_Click(object sender, EventArgs e)
    {
        // Opens the column settings window for this menu, table 1 and the current operator, and
        // passes btnQuery's client id.
        string MenuId = Request.QueryString["menuId"].ToString();
        int TableNo = 1;
        BasePage.OpenColumnsSettingWindow(MenuId, TableNo, GVar.OperId, gvRpt, this.Page,btnQuery.ClientID,null);
    }

    protected void btnDelect_Click(object sender, EventArgs e)
    {

        // hidFlowId holds the selected row's id; an empty or non-numeric value makes
        // Convert.ToDecimal throw.
        decimal FlowId = Convert.ToDecimal(this.hidFlowId.Text.Trim());
        int res = this._objOperLogBll.Delete(FlowId);
        // Delete returns a count, and any value above 0 counts as success. The grid is rebound
        // whether or not the delete succeeded.
        if (res > 0)
        {
            Alert("删除成功！", this.Page);
        }
        else
        {
            Alert("删除失败！", this.Page);
        }
        this.gvRpt.DataTableBing();
    }

    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // Printing stops with an alert when the grid holds no rows.
        if (gvRpt.RowCount == 0)
        {
            Alert("当前列表无数据，不能打印！", this.Page);
            return;
        }
        //演示版不支持打印
        if (GVar.IsDemo || GVar.IsNoneDog)
        {
            // In demo or IsNoneDog mode, printing goes on only when print_demo_use is "1".
            string canprintdemo = PubClass.GetSystemValue("print_demo_use");
            if (canprintdemo != "1")
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "commprint", "<script>alert('演示版或无锁状态下,不支持打印功能！');</script>", false);
                return;
            }
        }
        CommReport objReport = new CommReport();
        string MenuId = Request.QueryString["MenuId"].ToString();
        string rdlName = "BasicCode";

        // 报表参数
        Microsoft.Reporting.WebForms.ReportParameter inoper_id = new
         Microsoft.Reporting.WebForms.ReportParameter("inoper_id", GVar.OperName);

        Microsoft.Reporting.WebForms.ReportParameter print_title = new
       Microsoft.Reporting.WebForms.ReportParameter("print_title", CommonBLL.GetMenuName(MenuId).Trim());

        Microsoft.Reporting.WebForms.ReportParameter searchTime = new
          Microsoft.Reporting.WebForms.ReportParameter("searchTime", "");

        // The three report parameters are the operator name, the menu's title and an empty search
        // time.
        Microsoft.Reporting.WebForms.ReportParameter[] prams = { inoper_id, print_title, searchTime };
        EVMETOR.ISHOP4.MODEL.PagingBase PageModel = new EVMETOR.ISHOP4.MODEL.PagingBase();
        // A fresh paging model with GeAllData set is used instead of the grid's paging state.
        PageModel.GeAllData = true;
        objReport.menuId = MenuId;
        objReport.listDf = gvRpt.Columns;
        objReport.rptParam = prams;
        objReport.dtdata = GetOperLog(PageModel).ResultDt;

        // The report object is handed over through session under "pintQryData". The script then
        // opens ReportShow.aspx with report name BasicCode and the menu id, which is URL-encoded
        // and then escaped for the JavaScript string it sits in.
        Session["pintQryData"] = objReport;
        //打印预览
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "onrptprint", "<script>var win=window.open('../../RdlcDoc/ReportShow.aspx?ReportName=" + rdlName + "&menuId=" + System.Web.HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.UrlEncode(MenuId)) + "','newwindow','top=0,left=0,menubar=no, scrollbars=no,location=no,resizable=yes');var h = screen.availHeight;var w = screen.availWidth;win.resizeTo(w,h);window.opener=null;window.open('','_self');  </script>", false);
    }
}
