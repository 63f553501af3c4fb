/*
 * Renders the report that a report page left in Session["pintQryData"] as an HTML table. Page_Load
 * builds the title and a parameter line from the report parameters, then FillTable picks the
 * columns and writes one header row and one row for each data row. Every piece of text is
 * HTML-encoded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.WebControl;
using Microsoft.Reporting.WebForms;

/// <summary>
/// 报表打印预览：显示页面放入会话（Session["pintQryData"]）的CommReport——报表参数（标题、操作员、查询时间等）
/// 与数据表，列取自表格的列设置（显示且打印的列、标题、统一格式），没有列设置时为数据表的全部列
/// </summary>
public partial class RdlcDoc_ReportShow : JalviNo.CalteNo.PublicComponent.BasePage
{
    protected Literal litTitle;
    protected Literal litParams;
    protected Table tblReport;

    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing session entry, an entry of another type or a report with no data table shows
        // only the message, and no table is rendered.
        CommReport report = Session["pintQryData"] as CommReport;
        if (report == null || report.dtdata == null)
        {
            litTitle.Text = "没有要打印的数据";
            return;
        }
        var names = new List<string>();
        // A null parameter array counts as no parameters, and only each parameter's first value is
        // used.
        foreach (ReportParameter p in report.rptParam ?? new ReportParameter[0])
        {
            string value = p.Values.Count > 0 ? p.Values[0] : string.Empty;
            if (p.Name == "print_title")
            {
                litTitle.Text = HttpUtility.HtmlEncode(value);
            }
            else if (!string.IsNullOrEmpty(value))
            {
                // print_title becomes the heading. Other parameters with a value become
                // "label：value", with inoper_id and searchTime given Chinese labels. Parameters
                // with an empty value are dropped.
                names.Add(HttpUtility.HtmlEncode((p.Name == "inoper_id" ? "操作员" : p.Name == "searchTime" ? "查询时间" : p.Name) + "：" + value));
            }
        }
        if (!string.IsNullOrEmpty(report.OtherShowInfo))
        {
            names.Add(HttpUtility.HtmlEncode(report.OtherShowInfo));
        }
        // The parts are joined with a full-width space.
        litParams.Text = string.Join("　", names);
        FillTable(report);
    }

    private void FillTable(CommReport report)
    {
        var columns = new List<Tuple<string, string, IDataField>>();
        if (report.listDf != null)
        {
            foreach (DataControlField field in report.listDf)
            {
                var df = field as IDataField;
                string name = GridViewEx.NameOf(field);
                // A field is kept when it is visible, printable (or not an IDataField), has a data
                // name, and that name is a column of the data table.
                if (field.Visible && (df == null || df.PrtVisible) && !string.IsNullOrEmpty(name) && report.dtdata.Columns.Contains(name))
                {
                    columns.Add(Tuple.Create(name, field.HeaderText, df));
                }
            }
        }
        // When no grid field qualifies, every data column is printed, headed by its own name and
        // left unformatted.
        if (columns.Count == 0)
        {
            foreach (DataColumn c in report.dtdata.Columns)
            {
                columns.Add(Tuple.Create(c.ColumnName, c.ColumnName, (IDataField)null));
            }
        }
        var head = new TableHeaderRow();
        foreach (var c in columns)
        {
            head.Cells.Add(new TableHeaderCell { Text = HttpUtility.HtmlEncode(c.Item2) });
        }
        tblReport.Rows.Add(head);
        foreach (DataRow row in report.dtdata.Rows)
        {
            var tr = new TableRow();
            foreach (var c in columns)
            {
                object value = row[c.Item1];
                // Fields with format settings go through GlobalFormatter. Other values use
                // Convert.ToString, which turns DBNull into an empty string.
                string text = c.Item3 == null ? Convert.ToString(value) : GlobalFormatter.Format(value, c.Item3.GlobalFormat, c.Item3.GlobalFormatString);
                tr.Cells.Add(new TableCell { Text = HttpUtility.HtmlEncode(text) });
            }
            tblReport.Rows.Add(tr);
        }
    }
}
