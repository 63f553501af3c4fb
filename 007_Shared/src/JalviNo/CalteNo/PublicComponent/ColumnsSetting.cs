using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControl;

namespace JalviNo.CalteNo.PublicComponent
{
    /// <summary>
    /// 表格列设置：按菜单、表格类型和操作员的列设置（t_sys_columns）显示表格的列，并由表格的页号、排序建立分页查询
    /// </summary>
    public static class ColumnsSetting
    {
        /// <summary>
        /// 按列设置显示表格的列：表格已有的列（页面声明）按设置显示、改标题，没有声明列时按设置建立绑定列；
        /// 没有设置时按页面声明的列显示（没有声明列时显示查询结果的全部列）
        /// </summary>
        public static void GetSettings(string menuId, int colType, string operId, GridViewEx grid)
        {
            DataTable cols = new SYSColumnsBll().GetColumns(menuId, colType, operId);
            if (cols.Rows.Count == 0)
            {
                SetGeneralColunms(grid);
                return;
            }
            if (grid.Columns.Count == 0)
            {
                foreach (DataRow row in cols.Rows)
                {
                    // The trimmed field name serves as both data field and sort expression, so a
                    // built column sorts on the same field it shows.
                    var field = new BoundFieldEx { DataField = row["field_name"].ToString().Trim(), SortExpression = row["field_name"].ToString().Trim() };
                    field.HeaderText = Caption(row, field.DataField);
                    if (row["field_width"] != System.DBNull.Value)
                    {
                        // A field_width of 80 becomes Unit.Pixel(80); a DBNull width leaves the
                        // column's default width.
                        field.ItemStyle.Width = Unit.Pixel(System.Convert.ToInt32(row["field_width"]));
                    }
                    grid.Columns.Add(field);
                }
                // The columns now come from the settings, so auto-generation is turned off to keep
                // the result's columns from being added as well.
                grid.AutoGenerateColumns = false;
                return;
            }
            // Lookup ignores case and uses the trimmed field name; when two rows share a name, the
            // later row wins.
            var shown = new Dictionary<string, DataRow>(System.StringComparer.OrdinalIgnoreCase);
            foreach (DataRow row in cols.Rows)
            {
                shown[row["field_name"].ToString().Trim()] = row;
            }
            foreach (DataControlField field in grid.Columns)
            {
                var df = field as IDataField;
                if (df == null)
                {
                    // A column that is not an IDataField keeps its visibility, header and width.
                    continue;
                }
                DataRow row;
                // A declared data column with no matching setting row is hidden, and a match makes
                // it visible.
                df.ColVisible = shown.TryGetValue(GridViewEx.NameOf(field), out row);
                if (row != null)
                {
                    field.HeaderText = Caption(row, field.HeaderText);
                    if (row["field_width"] != System.DBNull.Value)
                    {
                        field.ItemStyle.Width = Unit.Pixel(System.Convert.ToInt32(row["field_width"]));
                    }
                }
            }
        }

        /// <summary>
        /// 按页面声明的列显示表格（通用列），不建立自动列
        /// </summary>
        public static void SetGeneralColunms(GridViewEx grid)
        {
            // Auto-generation is on only when the page declares no columns, so the grid still
            // shows every column of the bound result.
            grid.AutoGenerateColumns = grid.Columns.Count == 0;
        }

        /// <summary>
        /// 操作员还没有本表格的列设置时，以页面声明的列为其默认设置
        /// </summary>
        public static void DefaultSettings(string menuId, int colType, string operId, GridViewEx grid)
        {
            var bll = new SYSColumnsBll();
            // The method returns at once when settings exist, so it does not overwrite an
            // operator's existing choices.
            if (bll.HasColumns(menuId, colType, operId))
            {
                return;
            }
            // order counts only inserted columns: if the first declared column is not an
            // IDataField, the next two inserted columns get 0 and 1.
            int order = 0;
            foreach (DataControlField field in grid.Columns)
            {
                var df = field as IDataField;
                string name = GridViewEx.NameOf(field);
                if (df != null && !string.IsNullOrEmpty(name))
                {
                    bll.Insert(menuId, colType, operId, name, field.HeaderText, order++, df.ColVisible);
                }
            }
        }

        /// <summary>
        /// 打开列设置前确认操作员已有列设置（没有时建立默认设置）
        /// </summary>
        public static void CheckSettings(string menuId, int colType, string operId, GridViewEx grid)
        {
            DefaultSettings(menuId, colType, operId, grid);
        }

        /// <summary>
        /// 表格的分页查询：当前页号、每页行数，排序取表格的SortExpression/SortDirection属性
        /// </summary>
        public static PagingBase GetPagingModel(GridViewEx grid)
        {
            // Sort values are read from the grid's Attributes, so they are null when the grid has
            // not stored them.
            return new PagingBase
            {
                PageIndex = grid.CurrentPageIndex,
                PageSize = grid.PageSize,
                SortExpression = grid.Attributes["SortExpression"],
                SortDirection = grid.Attributes["SortDirection"]
            };
        }

        /// <summary>
        /// 查询结果交给表格：总行数、本页数据
        /// </summary>
        public static void SetPagingModel(PagingBase model, GridViewEx grid)
        {
            grid.RowCount = model.RowCount;
            grid.DtSource = model.ResultDt;
        }

        /// <summary>
        /// Returns the trimmed field_caption, or fallback when the caption is DBNull or only
        /// whitespace; for example, " Qty " gives "Qty".
        /// </summary>
        private static string Caption(DataRow row, string fallback)
        {
            return row["field_caption"] == System.DBNull.Value || row["field_caption"].ToString().Trim().Length == 0 ? fallback : row["field_caption"].ToString().Trim();
        }
    }
}
