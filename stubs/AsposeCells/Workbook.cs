// Stands in for Aspose.Cells (paid licence): a workbook of sheets whose cells are filled from a DataTable and saved
// to an HTTP response (or a stream) as an Excel 97-2003 file written by NPOI.
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    public enum FileFormatType { Excel2003 }

    public enum SaveType { OpenInExcel, OpenInBrowser }

    public class Font
    {
        public string Name { get; set; } = "Arial";
    }

    public class Style
    {
        public Font Font { get; set; } = new Font();
    }

    public class Workbook
    {
        private Style _default = new Style();

        public Workbook()
        {
            Worksheets = new WorksheetCollection();
            Worksheets.Add("Sheet1");
        }

        public WorksheetCollection Worksheets { get; private set; }

        /// <summary>A copy of the default style; set it back to change the font of every cell.</summary>
        public Style DefaultStyle
        {
            // The getter builds a new Style holding only the font name; Aspose.Cells' Style also
            // carries alignment, borders, number format and more, which this stub has no place
            // for.
            get { return new Style { Font = new Font { Name = _default.Font.Name } }; }
            set { _default = value; }
        }

        /// <summary>Writes the workbook to the response as an attachment named fileName.</summary>
        public void Save(string fileName, FileFormatType format, SaveType saveType, HttpResponse response)
        {
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.AddHeader("Content-Disposition", (saveType == SaveType.OpenInExcel ? "attachment" : "inline") + "; filename=" + HttpUtility.UrlEncode(fileName));
            Save(response.OutputStream);
            response.End();
        }

        public void Save(Stream stream)
        {
            var book = new HSSFWorkbook();
            var font = book.CreateFont();
            font.FontName = _default.Font.Name;
            var style = book.CreateCellStyle();
            style.SetFont(font);
            foreach (Worksheet ws in Worksheets.Items)
            {
                ISheet sheet = book.CreateSheet(ws.Name);
                foreach (var cell in ws.Cells.Values)
                {
                    IRow row = sheet.GetRow(cell.Key.Item1) ?? sheet.CreateRow(cell.Key.Item1);
                    ICell c = row.CreateCell(cell.Key.Item2);
                    c.CellStyle = style;
                    // Only double, decimal, int and long become numeric cells; any other value, a
                    // DateTime, float or bool included, is written as its ToString text, where
                    // Aspose.Cells keeps dates, numbers and booleans typed.
                    if (cell.Value is double || cell.Value is decimal || cell.Value is int || cell.Value is long)
                        c.SetCellValue(System.Convert.ToDouble(cell.Value));
                    else
                        c.SetCellValue(cell.Value == null ? string.Empty : cell.Value.ToString());
                }
            }
            book.Write(stream, true);
        }
    }

    public class WorksheetCollection
    {
        internal readonly List<Worksheet> Items = new List<Worksheet>();

        public Worksheet this[int index] { get { return Items[index]; } }

        public int Add(string name)
        {
            Items.Add(new Worksheet { Name = name });
            return Items.Count - 1;
        }
    }

    public class Worksheet
    {
        public string Name { get; set; }

        public Cells Cells { get; } = new Cells();
    }

    public class Cells
    {
        internal readonly SortedDictionary<System.Tuple<int, int>, object> Values = new SortedDictionary<System.Tuple<int, int>, object>();

        /// <summary>Puts the table at (firstRow, firstColumn), its column names on the first row when isFieldNameShown.</summary>
        public int ImportDataTable(DataTable table, bool isFieldNameShown, int firstRow, int firstColumn)
        {
            int r = firstRow;
            if (isFieldNameShown)
            {
                for (int c = 0; c < table.Columns.Count; c++)
                    Values[System.Tuple.Create(r, firstColumn + c)] = table.Columns[c].ColumnName;
                r++;
            }
            foreach (DataRow row in table.Rows)
            {
                for (int c = 0; c < table.Columns.Count; c++)
                    Values[System.Tuple.Create(r, firstColumn + c)] = row.IsNull(c) ? null : row[c];
                r++;
            }
            return table.Rows.Count;
        }
    }
}
