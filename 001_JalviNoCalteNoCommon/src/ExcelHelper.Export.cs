/*
 * Writes a DataTable to an .xls or .xlsx workbook, with the column names as the first row of every
 * sheet. All three public methods feed Save and differ only in workbook type and rows per sheet.
 * When that limit is reached, Save starts another sheet named Sheet2, Sheet3 and so on.
 */
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace JalviNo.CalteNo.Common
{
    public static partial class ExcelHelper
    {
        /// <summary>
        /// 数据表导出为Excel 97-2003工作簿（.xls）：首行列名，其后每行数据
        /// </summary>
        public static void GenerateExcel(DataTable dt, string filePath)
        {
            // 65535 data rows plus the header row fill the 65536 rows an .xls sheet can hold.
            Save(new HSSFWorkbook(), dt, filePath, 65535);
        }

        /// <summary>
        /// 数据表导出为Excel工作簿（.xlsx）
        /// </summary>
        public static void GenerateExcelXLSX(DataTable dt, string filePath)
        {
            // 1048575 data rows plus the header row fill the 1048576 rows of an .xlsx sheet.
            Save(new XSSFWorkbook(), dt, filePath, 1048575);
        }

        /// <summary>
        /// 大数据量导出为Excel工作簿（.xlsx），每个工作表最多sheetCount行；filePath返回实际写出的文件
        /// </summary>
        public static void GenerateExcelXLSXZip(DataTable dt, string path, int? sheetCount, ref string filePath)
        {
            // A null or non-positive sheetCount falls back to the .xlsx maximum. For 150000 rows
            // and sheetCount 100000, Sheet1 gets 100000 rows and Sheet2 the other 50000.
            Save(new XSSFWorkbook(), dt, path, sheetCount.HasValue && sheetCount.Value > 0 ? sheetCount.Value : 1048575);
            filePath = path;
        }

        private static void Save(IWorkbook book, DataTable dt, string filePath, int rowsPerSheet)
        {
            int sheetNo = 0;
            int r = 0;
            // The do-while loop makes an empty table still produce one sheet holding only the
            // header row.
            do
            {
                ISheet sheet = book.CreateSheet("Sheet" + (++sheetNo));
                IRow head = sheet.CreateRow(0);
                for (int c = 0; c < dt.Columns.Count; c++)
                {
                    head.CreateCell(c).SetCellValue(dt.Columns[c].ColumnName);
                }
                for (int i = 1; i <= rowsPerSheet && r < dt.Rows.Count; i++, r++)
                {
                    IRow row = sheet.CreateRow(i);
                    for (int c = 0; c < dt.Columns.Count; c++)
                    {
                        object v = dt.Rows[r][c];
                        ICell cell = row.CreateCell(c);
                        // Numeric types are stored as doubles so the sheet treats them as numbers.
                        // Everything else, dates included, is written as its ToString text, and
                        // DBNull becomes an empty cell.
                        if (v is decimal || v is double || v is int || v is long || v is float || v is short)
                        {
                            cell.SetCellValue(System.Convert.ToDouble(v));
                        }
                        else
                        {
                            cell.SetCellValue(v == null || v == System.DBNull.Value ? string.Empty : v.ToString());
                        }
                    }
                }
            }
            while (r < dt.Rows.Count);
            // The target folder is created when missing, and FileMode.Create overwrites an
            // existing file.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                book.Write(fs);
            }
        }
    }
}
