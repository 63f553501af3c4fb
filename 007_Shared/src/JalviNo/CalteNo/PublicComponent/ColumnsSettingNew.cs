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
    }
}
