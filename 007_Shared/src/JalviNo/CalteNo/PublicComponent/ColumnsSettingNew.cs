using System.Data;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControlNew;

namespace JalviNo.CalteNo.PublicComponent
{
    /// <summary>
    /// 表格列设置：按菜单的列设置（t_sys_columns）建立表格的列，并由表格的页号、排序建立分页查询
    /// </summary>
    public static class ColumnsSettingNew
    {
        /// <summary>
        /// 按菜单、表格类型和操作员的列设置建立表格的列；没有设置时显示查询结果的全部列
        /// </summary>
        public static void GetSettings(string menuId, int colType, string operId, GridViewEx grid)
        {
            DataTable cols = new SYSColumnsBll().GetColumns(menuId, colType, operId);
            grid.Columns.Clear();
            grid.AutoGenerateColumns = cols.Rows.Count == 0;
            foreach (DataRow row in cols.Rows)
            {
                var field = new BoundField
                {
                    DataField = row["field_name"].ToString().Trim(),
                    HeaderText = row["field_caption"] == System.DBNull.Value ? row["field_name"].ToString().Trim() : row["field_caption"].ToString().Trim(),
                    SortExpression = row["field_name"].ToString().Trim()
                };
                if (row["field_width"] != System.DBNull.Value)
                {
                    field.ItemStyle.Width = Unit.Pixel(System.Convert.ToInt32(row["field_width"]));
                }
                grid.Columns.Add(field);
            }
        }

        /// <summary>
        /// 表格的分页查询：当前页号、每页行数，排序取表格的SortExpression/SortDirection属性
        /// </summary>
        public static PagingBase GetPagingModel(GridViewEx grid)
        {
            return new PagingBase
            {
                PageIndex = grid.CurrentPageIndex,
                PageSize = grid.PageSize,
                SortExpression = grid.Attributes["SortExpression"],
                SortDirection = grid.Attributes["SortDirection"]
            };
        }
    }
}
