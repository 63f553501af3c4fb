using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// Excel操作帮助类
    /// </summary>
    public static partial class ExcelHelper
    {
        /// <summary>
        /// 合并单元格
        /// </summary>
        public static void SetCellRangeAddress(ISheet sheet, int firstRow, int lastRow, int firstCol, int lastCol)
        {
            sheet.AddMergedRegion(new CellRangeAddress(firstRow, lastRow, firstCol, lastCol));
        }
    }
}
