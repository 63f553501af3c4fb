/*
 * Master page for report pages. Its buttons act on the first GridViewEx found inside the content
 * placeholder. Query rebinds that grid from page 0. Print builds a CommReport from the grid's
 * columns, lets the content page fill it through ICommPrint, stores it in the session and opens
 * ReportShow.aspx to display it.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.WebControl;
using Microsoft.Reporting.WebForms;

/// <summary>
/// 报表页的母版：查询（重新绑定内容页的表格）、过滤条件txtFiltrate（过滤窗口写回）、打印（内容页ICommPrint填数据）、邮件按钮btnEmail（内容页决定是否显示）
/// </summary>
public class RptMaster : MasterPage
{
    protected ContentPlaceHolder MPContent;
    protected TextBox txtFiltrate;
    protected HtmlButton btnQuery;
    protected HtmlButton btnPrint;
    protected HtmlButton btnEmail;

    /// <summary>内容页的报表表格</summary>
    private GridViewEx Grid
    {
        // The grid is searched again on each access and is null when the content page has none.
        get { return Find(MPContent); }
    }

    private static GridViewEx Find(Control parent)
    {
        // Depth-first search: a control that is itself a GridViewEx is returned; otherwise its
        // children are searched in order, and the first match wins.
        return parent as GridViewEx ?? parent.Controls.Cast<Control>().Select(Find).FirstOrDefault(g => g != null);
    }

    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // Resetting to page 0 first makes the new query start at the first page.
        Grid.CurrentPageIndex = 0;
        Grid.DataTableBing();
    }

    protected void btnPrint_Click(object sender, EventArgs e)
    {
        // An empty grid stops here with an alert, so no report is stored or opened.
        if (Grid.RowCount == 0)
        {
            BasePage.Alert("当前列表无数据，不能打印！", Page);
            return;
        }
        string menuId = Request.QueryString["menuId"];
        var report = new CommReport
        {
            menuId = menuId,
            listDf = Grid.Columns,
            rptParam = new[]
            {
                new ReportParameter("inoper_id", BasePage.GVar.OperName),
                new ReportParameter("print_title", CommonBLL.GetMenuName(menuId).Trim()),
                new ReportParameter("searchTime", "")
            }
        };
        ((ICommPrint)Page).PrintSheet(report);
        // By now the content page's PrintSheet has filled the report. It is stored under the
        // session key that ReportShow.aspx reads.
        Session["pintQryData"] = report;
        // The menu id is URL-encoded so that it can go into the query string of the script.
        BasePage.RegisterJs("window.open('RdlcDoc/ReportShow.aspx?menuId=" + System.Web.HttpUtility.UrlEncode(menuId) + "');", Page);
    }
}
