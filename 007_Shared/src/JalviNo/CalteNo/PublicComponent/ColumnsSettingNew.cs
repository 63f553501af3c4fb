/*
 * Gives the EVMETOR.WebControlNew GridViewEx the same column-setting and paging helpers by passing
 * each call, with unchanged arguments, to the matching ColumnsSetting method. A change to the
 * rules in ColumnsSetting therefore applies here as well.
 */
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.WebControlNew;

namespace JalviNo.CalteNo.PublicComponent
{
    /// <summary>
    /// 表格列设置（EVMETOR.WebControlNew的表格），同ColumnsSetting
    /// </summary>
    public static class ColumnsSettingNew
    {
        /// <summary>
        /// 按菜单、表格类型和操作员的列设置显示表格的列
        /// </summary>
        public static void GetSettings(string menuId, int colType, string operId, GridViewEx grid)
        {
            ColumnsSetting.GetSettings(menuId, colType, operId, grid);
        }

        /// <summary>
        /// 表格的分页查询
        /// </summary>
        public static PagingBase GetPagingModel(GridViewEx grid)
        {
            return ColumnsSetting.GetPagingModel(grid);
        }

        /// <summary>
        /// 查询结果交给表格：总行数、本页数据
        /// </summary>
        public static void SetPagingModel(PagingBase model, GridViewEx grid)
        {
            ColumnsSetting.SetPagingModel(model, grid);
        }

        /// <summary>
        /// 没有列设置时按表格的列写入默认设置
        /// </summary>
        public static void CheckSettings(string menuId, int colType, string operId, GridViewEx grid)
        {
            // This leads to DefaultSettings, which writes the grid's declared columns as the
            // operator's settings only when the operator has none.
            ColumnsSetting.CheckSettings(menuId, colType, operId, grid);
        }

        /// <summary>
        /// 按页面声明的列显示表格（通用列），不建立自动列
        /// </summary>
        public static void SetGeneralColunms(GridViewEx grid)
        {
            ColumnsSetting.SetGeneralColunms(grid);
        }
    }
}
