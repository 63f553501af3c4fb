/*
 * Holds general workbook helpers: merging a cell range, and writing a list of objects to an .xlsx
 * file with one column per public property, read through reflection.
 */
using System.Collections.Generic;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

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
            // Indices are zero-based and inclusive, so (0, 0, 0, 3) merges A1 through D1.
            sheet.AddMergedRegion(new CellRangeAddress(firstRow, lastRow, firstCol, lastCol));
        }

        /// <summary>
        /// 把行写成xlsx文件：第一行为属性名，其后每行一条
        /// </summary>
        public static void GenerateExcel<T>(List<T> rows, string fileName)
        {
            // Column order follows the order GetProperties returns. Each value is written as text,
            // and null becomes an empty cell.
            var properties = typeof(T).GetProperties();
            IWorkbook workbook = new XSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            IRow header = sheet.CreateRow(0);
            for (int c = 0; c < properties.Length; c++)
            {
                header.CreateCell(c).SetCellValue(properties[c].Name);
            }
            for (int r = 0; r < rows.Count; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int c = 0; c < properties.Length; c++)
                {
                    object value = properties[c].GetValue(rows[r]);
                    row.CreateCell(c).SetCellValue(value == null ? string.Empty : value.ToString());
                }
            }
            // Unlike the DataTable exports, this does not create the folder, so it must already
            // exist; an existing file is overwritten.
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
        }
    }
}
