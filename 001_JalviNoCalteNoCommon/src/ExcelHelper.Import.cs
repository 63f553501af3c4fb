/*
 * Reads one worksheet of an .xls or .xlsx file into a DataTable whose cells are all strings. It
 * first scans every row for the widest one to fix the column count. It then names the columns from
 * the header row or by position, and copies the remaining rows.
 */
using System.Data;
using System.IO;
using NPOI.SS.UserModel;

namespace JalviNo.CalteNo.Common
{
    public static partial class ExcelHelper
    {
        /// <summary>
        /// 读Excel（xls或xlsx）的一个工作表为DataTable：sheetName为空时取第一个表；
        /// firstRowIsHeader为true时首行为列名，否则列名为Column1、Column2…；skipBlankRows为true时略去全空的行
        /// </summary>
        public static DataTable GetDataTable(string filePath, bool firstRowIsHeader, string sheetName, bool skipBlankRows)
        {
            var dt = new DataTable();
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                IWorkbook book = WorkbookFactory.Create(fs);
                // A sheetName that does not exist makes GetSheet return null, and the method
                // returns an empty table with no columns.
                ISheet sheet = string.IsNullOrEmpty(sheetName) ? book.GetSheetAt(0) : book.GetSheet(sheetName);
                if (sheet == null)
                {
                    return dt;
                }
                int first = sheet.FirstRowNum;
                int width = 0;
                for (int r = first; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    // LastCellNum is one past the last cell index, so it equals the column count
                    // needed; a row ending at column E gives 5.
                    width = row != null && row.LastCellNum > width ? row.LastCellNum : width;
                }
                IRow header = sheet.GetRow(first);
                for (int c = 0; c < width; c++)
                {
                    string name = firstRowIsHeader && header != null && header.GetCell(c) != null ? header.GetCell(c).ToString() : "Column" + (c + 1);
                    // An empty or repeated header text falls back to the positional name, so
                    // headers A, A and blank become A, Column2 and Column3.
                    dt.Columns.Add(dt.Columns.Contains(name) || name.Length == 0 ? "Column" + (c + 1) : name);
                }
                for (int r = firstRowIsHeader ? first + 1 : first; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    DataRow dr = dt.NewRow();
                    bool blank = true;
                    for (int c = 0; c < width; c++)
                    {
                        ICell cell = row == null ? null : row.GetCell(c);
                        dr[c] = cell == null ? string.Empty : cell.ToString();
                        blank &= dr[c].ToString().Trim().Length == 0;
                    }
                    // Rows absent from the sheet are dropped even when skipBlankRows is false.
                    // Rows that exist but hold only whitespace are dropped only when it is true.
                    if (!(blank && skipBlankRows) && row != null)
                    {
                        dt.Rows.Add(dr);
                    }
                }
            }
            return dt;
        }
    }
}
