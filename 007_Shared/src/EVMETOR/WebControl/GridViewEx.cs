/*
 * A GridView that keeps the current page number, total row count and current page's DataTable in
 * ViewState across postbacks. DataTableBing runs a parameterless page method named after the
 * control ID plus "_Bind" to fill DtSource and RowCount, then binds DtSource. Page links rendered
 * below post "Page$n", which stores the page and repeats DataTableBing. While CellEdit has a
 * handler, editable cells post "Cell$row$field$value"; the value is written into DtSource, the
 * handler may cancel it, and the grid rebinds.
 */
using System;
using System.Data;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EVMETOR.WebControl
{
    /// <summary>
    /// 分页表格：DataTableBing调用页面的“控件ID_Bind”方法取本页数据（DtSource、RowCount）后绑定，
    /// 表格下方输出页码，点页码回发后按新页号重新取数；有CellEdit处理时可编辑列输出输入框，
    /// 改值回发后写入本页数据的行并触发CellEdit
    /// </summary>
    public class GridViewEx : GridView
    {
        /// <summary>单元格编辑后</summary>
        public event EventHandler<GridViewCellEventArgs> CellEdit;

        /// <summary>点页码时先执行的客户端脚本</summary>
        public string PageButtenClick
        {
            get { return (string)ViewState["PageButtenClick"] ?? string.Empty; }
            set { ViewState["PageButtenClick"] = value; }
        }

        /// <summary>当前页号（从0开始）</summary>
        public int CurrentPageIndex
        {
            get { return (int?)ViewState["CurrentPageIndex"] ?? 0; }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        /// <summary>总行数</summary>
        public int RowCount
        {
            get { return (int?)ViewState["RowCount"] ?? 0; }
            set { ViewState["RowCount"] = value; }
        }

        /// <summary>本页数据（随回发保留）</summary>
        public DataTable DtSource
        {
            get { return ViewState["DtSource"] as DataTable; }
            set { ViewState["DtSource"] = value; }
        }

        /// <summary>
        /// 调用页面的“控件ID_Bind”方法取数（页面没有此方法时用其已设的DtSource），再绑定本页数据
        /// </summary>
        public void DataTableBing()
        {
            // The search walks from the page's runtime class through its base types with
            // DeclaredOnly, so a private method in a code-behind base class is still found; the
            // nearest declaration wins, e.g. ID gvList seeks gvList_Bind().
            MethodInfo bind = null;
            for (Type t = Page.GetType(); t != null && bind == null; t = t.BaseType)
            {
                bind = t.GetMethod(ID + "_Bind", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            try
            {
                // A page without the method has set DtSource itself (e.g. ProCode_Rtm_GoodSaleSetting).
                bind?.Invoke(Page, null);
            }
            catch (TargetInvocationException ex)
            {
                // Rethrowing the inner exception with its captured stack surfaces the page
                // method's own error instead of TargetInvocationException.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            // Binding happens whether or not a method was found, so a page that set DtSource
            // itself still shows its rows.
            DataSumRefresh();
        }

        /// <summary>
        /// 以本页数据重新绑定表格（数据改动后刷新显示）
        /// </summary>
        public void DataSumRefresh()
        {
            DataSource = DtSource;
            DataBind();
        }

        /// <summary>
        /// 清空表格的数据行（首次打开、未查询时；DtSource留下空表）
        /// </summary>
        public void ResetEmptyData()
        {
            // Zero rows leaves Render with no pages, so the pager disappears.
            CurrentPageIndex = 0;
            RowCount = 0;
            // The columns stay (pages go on adding rows to DtSource after clearing it, e.g. ProCode_Rtm_GoodSaleSetting).
            DtSource = DtSource == null ? null : DtSource.Clone();
            // The grid binds to nothing rather than the empty copy, while DtSource keeps its
            // column schema.
            DataSource = null;
            DataBind();
        }

        /// <summary>
        /// 列名（IDataField.ColName，或绑定列的数据列）对应的列序号，没有时为-1
        /// </summary>
        public int GetColIndex(string colName)
        {
            // Names compare without case and the first match wins, so "ITEM_NO" finds a column
            // named item_no.
            for (int i = 0; i < Columns.Count; i++)
            {
                if (string.Equals(NameOf(Columns[i]), colName, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 列名对应的列，没有时为null
        /// </summary>
        public DataControlField GetColumn(string colName)
        {
            int i = GetColIndex(colName);
            return i < 0 ? null : Columns[i];
        }

        /// <summary>
        /// 列的列名：IDataField的ColName，否则绑定列的DataField
        /// </summary>
        public static string NameOf(DataControlField field)
        {
            // Ex columns already fall back to their data field inside ColName; a plain BoundField
            // uses DataField, and anything else, such as a TemplateFieldEx without ColName, uses
            // HeaderText.
            var df = field as IDataField;
            if (df != null && !string.IsNullOrEmpty(df.ColName))
            {
                return df.ColName;
            }
            var bf = field as BoundField;
            return bf != null ? bf.DataField : field.HeaderText;
        }

        protected override void OnRowDataBound(GridViewRowEventArgs e)
        {
            base.OnRowDataBound(e);
            if (CellEdit == null || e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }
            for (int i = 0; i < Columns.Count && i < e.Row.Cells.Count; i++)
            {
                var bf = Columns[i] as BoundFieldEx;
                // Only visible, writable BoundFieldEx columns become inputs.
                if (bf == null || bf.ReadOnly || !bf.Visible)
                {
                    continue;
                }
                // The cell holds encoded, formatted text and an empty value renders as a no-break
                // space, so "&nbsp;" becomes "".
                string value = System.Web.HttpUtility.HtmlDecode(e.Row.Cells[i].Text).Replace("\u00a0", " ").Trim();
                // The row index is later looked up in DtSource rows, which match because the grid
                // is bound to DtSource in order; the field part is DataField, not ColName.
                string arg = "Cell$" + e.Row.RowIndex + "$" + bf.DataField + "$";
                e.Row.Cells[i].Text = "<input type=\"text\" value=\"" + System.Web.HttpUtility.HtmlAttributeEncode(value) + "\" onchange=\""
                    + System.Web.HttpUtility.HtmlAttributeEncode("__doPostBack('" + UniqueID + "','" + arg + "'+this.value)") + "\" />";
            }
        }

        protected override void RaisePostBackEvent(string eventArgument)
        {
            int page;
            // "Page$3" sets CurrentPageIndex to 3 before re-running _Bind; a non-numeric Page$
            // argument fails the parse and goes to the base GridView.
            if (eventArgument != null && eventArgument.StartsWith("Page$") && int.TryParse(eventArgument.Substring(5), out page))
            {
                CurrentPageIndex = page;
                DataTableBing();
                return;
            }
            if (eventArgument != null && eventArgument.StartsWith("Cell$"))
            {
                // At most four parts keeps any $ typed in the value, e.g. "Cell$2$qty$1$5" gives
                // value "1$5".
                string[] parts = eventArgument.Split(new[] { '$' }, 4);
                int row;
                DataTable dt = DtSource;
                // A bad row, missing column or absent DtSource drops the edit without reaching the
                // base handler.
                if (parts.Length == 4 && int.TryParse(parts[1], out row) && dt != null && row >= 0 && row < dt.Rows.Count && dt.Columns.Contains(parts[2]))
                {
                    DataRow dr = dt.Rows[row];
                    object old = dr[parts[2]];
                    // Clearing a non-string column stores DBNull; other text is converted by the
                    // DataRow to the column type, and text that does not convert makes this
                    // assignment throw.
                    dr[parts[2]] = parts[3].Length == 0 && dt.Columns[parts[2]].DataType != typeof(string) ? (object)DBNull.Value : parts[3];
                    var args = new GridViewCellEventArgs(dr, parts[2]);
                    CellEdit?.Invoke(this, args);
                    if (args.Cancel)
                    {
                        // Only the edited column is restored.
                        dr[parts[2]] = old;
                    }
                    DtSource = dt;
                    // Rebinding from DtSource without _Bind shows the edit without refetching.
                    DataSumRefresh();
                }
                return;
            }
            base.RaisePostBackEvent(eventArgument);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            int size = PageSize > 0 ? PageSize : 10;
            // Ceiling division: RowCount 25 with size 10 gives 34 / 10 = 3 pages.
            int pages = (RowCount + size - 1) / size;
            if (pages <= 1)
            {
                return;
            }
            writer.Write("<div class=\"pager\">");
            for (int i = 0; i < pages; i++)
            {
                if (i == CurrentPageIndex)
                {
                    writer.Write("<span>" + (i + 1) + "</span> ");
                }
                else
                {
                    // PageButtenClick is prepended raw to the postback call, so its script must
                    // end with a semicolon, e.g. "save();".
                    writer.Write("<a href=\"javascript:void(0)\" onclick=\"" + System.Web.HttpUtility.HtmlAttributeEncode(PageButtenClick + Page.ClientScript.GetPostBackEventReference(this, "Page$" + i)) + "\">" + (i + 1) + "</a> ");
                }
            }
            writer.Write("</div>");
        }
    }
}
