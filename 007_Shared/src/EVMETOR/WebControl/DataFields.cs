/*
 * Grid column types that add a column name, screen and print visibility, a unified format type and
 * a price-permission type through IDataField, plus the formatter those columns share. When a bound
 * or hyperlink column has a GlobalFormat other than None, its cell text goes through
 * GlobalFormatter.Format. Format first resolves a pattern with FormatString, where an explicit
 * GlobalFormatString wins over the login context from BasePage.GVar or a fixed pattern. It then
 * applies that pattern to dates, numbers, or strings that parse as either. The hyperlink column
 * builds its own link for each data row and fills it from that row during binding.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using JalviNo.CalteNo.PublicComponent;

namespace EVMETOR.WebControl
{
    /// <summary>
    /// 表格数据列的公共设置：列名（对应数据列/列设置的field_name）、是否显示、是否打印、统一格式化
    /// </summary>
    public interface IDataField
    {
        /// <summary>列名</summary>
        string ColName { get; set; }
        /// <summary>是否显示</summary>
        bool ColVisible { get; set; }
        /// <summary>是否打印</summary>
        bool PrtVisible { get; set; }
        /// <summary>统一格式化类型</summary>
        GlobalFormatType GlobalFormat { get; set; }
        /// <summary>格式串（GlobalFormat为None时不用）</summary>
        string GlobalFormatString { get; set; }
        /// <summary>单价权限类型：操作员无此权限时不显示</summary>
        PriceGrantType PriceGrant { get; set; }
    }

    /// <summary>
    /// 统一格式化：按类型取登录上下文中的数量、金额、单价、比率、日期格式
    /// </summary>
    public static class GlobalFormatter
    {
        /// <summary>
        /// 格式类型对应的格式串；GlobalFormatString不为空时优先
        /// </summary>
        public static string FormatString(GlobalFormatType type, string formatString)
        {
            // A non-empty explicit pattern is returned whatever the type, so Amount with "0.0"
            // formats to one decimal instead of the context's amount pattern.
            if (!string.IsNullOrEmpty(formatString))
            {
                return formatString;
            }
            // Grouped cases share one result: amount, number, price, rate and date types follow
            // the login context's settings, while the numbered decimal, integer and date-time
            // types use fixed .NET custom patterns.
            GVar g = BasePage.GVar;
            switch (type)
            {
                case GlobalFormatType.Amount:
                case GlobalFormatType.Money:
                case GlobalFormatType.Cash:
                case GlobalFormatType.GlobalAmt:
                case GlobalFormatType.GlobalMoney:
                case GlobalFormatType.GlobalSales:
                case GlobalFormatType.MoneyFormat:
                case GlobalFormatType.MoneyFormatDouble:
                    return g.AmountFormat;
                case GlobalFormatType.Number:
                case GlobalFormatType.Num:
                case GlobalFormatType.NumFormat:
                case GlobalFormatType.NumFormatAddZero:
                case GlobalFormatType.Qty:
                case GlobalFormatType.Quantity:
                case GlobalFormatType.Dec:
                case GlobalFormatType.Decimal:
                    return g.NumberFormat;
                case GlobalFormatType.Price:
                case GlobalFormatType.GlobalPrice:
                    return g.PriceFormat;
                case GlobalFormatType.Rate:
                case GlobalFormatType.GlobalRate:
                case GlobalFormatType.Discount:
                case GlobalFormatType.Kou:
                case GlobalFormatType.PercentFormatDouble:
                    return g.RateFormat;
                case GlobalFormatType.Dec1:
                case GlobalFormatType.Number1:
                    // Fixed decimal patterns round to that many places, e.g. 3.14159 gives "3.1"
                    // here and "3.14" with "0.00".
                    return "0.0";
                case GlobalFormatType.Dec2:
                case GlobalFormatType.Decimal2:
                case GlobalFormatType.Number2:
                    return "0.00";
                case GlobalFormatType.Dec3:
                case GlobalFormatType.Decimal3:
                case GlobalFormatType.Number3:
                    return "0.000";
                case GlobalFormatType.Dec4:
                case GlobalFormatType.Decimal4:
                    return "0.0000";
                case GlobalFormatType.Decimal6:
                    return "0.000000";
                case GlobalFormatType.Int:
                case GlobalFormatType.Int1:
                case GlobalFormatType.IntCash:
                case GlobalFormatType.Point:
                case GlobalFormatType.IntegralSingle:
                case GlobalFormatType.IntegralCumulative:
                    // "0" rounds away the fraction, so 2.6 shows as "3".
                    return "0";
                case GlobalFormatType.Date:
                case GlobalFormatType.YMD:
                    return g.DateFormat;
                case GlobalFormatType.DateTime:
                case GlobalFormatType.Datetime:
                case GlobalFormatType.DateTimeFormat:
                    // Unlike Date, the date-time types ignore the login context and always use
                    // this layout.
                    return "yyyy-MM-dd HH:mm:ss";
                case GlobalFormatType.DateTimeNoSecond:
                    return "yyyy-MM-dd HH:mm";
                case GlobalFormatType.Time:
                    return "HH:mm:ss";
                default:
                    // An empty result, which covers None and every type not listed, makes Format
                    // return the value's own text unformatted.
                    return string.Empty;
            }
        }

        /// <summary>
        /// 按类型格式化一个值（数字、日期以外的值原样返回）
        /// </summary>
        public static string Format(object value, GlobalFormatType type, string formatString)
        {
            // The pattern is resolved first because an empty one skips all formatting below.
            string fmt = FormatString(type, formatString);
            // null gives an empty string and DBNull gives its ToString text, which is empty; with
            // no pattern any other value is returned through ToString.
            if (value == null || value == DBNull.Value || fmt.Length == 0)
            {
                return value == null ? string.Empty : value.ToString();
            }
            decimal d;
            DateTime t;
            if (value is DateTime dt)
            {
                // A DateTime takes the resolved pattern directly, e.g. the DateTime type yields
                // "yyyy-MM-dd HH:mm:ss" text.
                return dt.ToString(fmt);
            }
            // Numbers and other IFormattable values use the pattern with a null provider, so the
            // current culture supplies separators.
            if (value is IFormattable f && !(value is DateTime))
            {
                return f.ToString(fmt, null);
            }
            // Strings are formatted as decimals only when the pattern has no y or H, so "12.5"
            // with "0.00" becomes "12.50" but numeric text is never pushed through a date pattern.
            if (decimal.TryParse(value.ToString(), out d) && !fmt.Contains("y") && !fmt.Contains("H"))
            {
                return d.ToString(fmt);
            }
            // Text that parses as a date takes the pattern; anything else falls through unchanged.
            if (DateTime.TryParse(value.ToString(), out t))
            {
                return t.ToString(fmt);
            }
            return value.ToString();
        }
    }

    /// <summary>
    /// 绑定列（带列名、显示、打印、统一格式化、单价权限）
    /// </summary>
    public class BoundFieldEx : BoundField, IDataField
    {
        /// <summary>
        /// Backing value for ColName; while null or empty the name falls back to DataField, e.g. a
        /// column bound to item_no reports "item_no".
        /// </summary>
        private string _colName;

        public string ColName
        {
            get { return string.IsNullOrEmpty(_colName) ? DataField : _colName; }
            set { _colName = value; }
        }

        public bool ColVisible
        {
            // ColVisible is the base Visible, so hiding a column on screen removes it from
            // rendering; printing is governed separately by PrtVisible.
            get { return Visible; }
            set { Visible = value; }
        }

        /// <summary>
        /// Columns print unless this is set false.
        /// </summary>
        public bool PrtVisible { get; set; } = true;

        public GlobalFormatType GlobalFormat { get; set; }

        public string GlobalFormatString { get; set; }

        /// <summary>单价权限类型：操作员无此权限时不显示</summary>
        public PriceGrantType PriceGrant { get; set; }

        /// <summary>
        /// With GlobalFormat None the standard BoundField path, including DataFormatString, is
        /// kept; otherwise DataFormatString is ignored and GlobalFormatter decides the text.
        /// </summary>
        protected override string FormatDataValue(object dataValue, bool encode)
        {
            if (GlobalFormat == GlobalFormatType.None)
            {
                return base.FormatDataValue(dataValue, encode);
            }
            string text = GlobalFormatter.Format(dataValue, GlobalFormat, GlobalFormatString);
            // Encoding after formatting keeps characters such as < and & in the data shown as text
            // when the grid asks for encoded output.
            return encode ? System.Web.HttpUtility.HtmlEncode(text) : text;
        }
    }

    /// <summary>
    /// 模板列（带列名、显示、打印、统一格式化）
    /// </summary>
    public class TemplateFieldEx : TemplateField, IDataField
    {
        /// <summary>
        /// Plain property with no fallback, because a template column has no data field; when it is
        /// left empty, GridViewEx.NameOf uses HeaderText instead.
        /// </summary>
        public string ColName { get; set; }

        public bool ColVisible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        public bool PrtVisible { get; set; } = true;

        public GlobalFormatType GlobalFormat { get; set; }

        public string GlobalFormatString { get; set; }

        public PriceGrantType PriceGrant { get; set; }

        /// <summary>列标志（1为选择列）</summary>
        public int ColFlag { get; set; }
    }

    /// <summary>
    /// 链接列（带列名、显示、打印、统一格式化）
    /// </summary>
    public class HyperLinkFieldEx : HyperLinkField, IDataField
    {
        /// <summary>
        /// Backing value for ColName; while empty the name falls back to DataTextField.
        /// </summary>
        private string _colName;

        public string ColName
        {
            get { return string.IsNullOrEmpty(_colName) ? DataTextField : _colName; }
            set { _colName = value; }
        }

        public bool ColVisible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        public bool PrtVisible { get; set; } = true;

        public GlobalFormatType GlobalFormat { get; set; }

        public string GlobalFormatString { get; set; }

        public PriceGrantType PriceGrant { get; set; }

        /// <summary>
        /// None keeps DataTextFormatString formatting and any other type goes through
        /// GlobalFormatter; no HTML encoding is applied here.
        /// </summary>
        protected override string FormatDataTextValue(object dataTextValue)
        {
            return GlobalFormat == GlobalFormatType.None ? base.FormatDataTextValue(dataTextValue)
                : GlobalFormatter.Format(dataTextValue, GlobalFormat, GlobalFormatString);
        }

        /// <summary>
        /// 数据行的链接按本行自己的数据取文字和地址（HyperLinkField留着首次绑定那张表的列，表格再绑定另一张表时取不到值）
        /// </summary>
        public override void InitializeCell(DataControlFieldCell cell, DataControlCellType cellType, DataControlRowState rowState, int rowIndex)
        {
            // Header and footer cells keep the standard HyperLinkField rendering.
            if (cellType != DataControlCellType.DataCell)
            {
                base.InitializeCell(cell, cellType, rowState, rowIndex);
                return;
            }
            // Each data cell gets its own HyperLink seeded with the column's fixed Text and
            // NavigateUrl, which remain when no text or URL fields are set; the column's
            // ControlStyle is copied onto it.
            var link = new HyperLink { Target = Target, Text = Text, NavigateUrl = NavigateUrl };
            link.ControlStyle.CopyFrom(ControlStyle);
            cell.Controls.Add(link);
            // Rows in Insert state keep the fixed values; other states, including Edit or
            // Alternate, bind from data.
            if ((rowState & DataControlRowState.Insert) == 0)
            {
                // The handler runs when the row is data-bound and reads the item of the containing
                // row, so values come from whatever table the grid is bound to at that moment.
                cell.DataBinding += (sender, e) =>
                {
                    object item = DataBinder.GetDataItem(cell.BindingContainer);
                    if (DataTextField.Length > 0)
                    {
                        // Link text passes through FormatDataTextValue, so GlobalFormat applies
                        // here too.
                        link.Text = FormatDataTextValue(DataBinder.GetPropertyValue(item, DataTextField));
                    }
                    if (DataNavigateUrlFields.Length > 0)
                    {
                        // URL field values are read in the listed order and fill {0}, {1} and so
                        // on in DataNavigateUrlFormatString.
                        link.NavigateUrl = FormatDataNavigateUrlValue(Array.ConvertAll(DataNavigateUrlFields, f => DataBinder.GetPropertyValue(item, f)));
                    }
                };
            }
        }
    }

    /// <summary>
    /// 复选框列（带列名、显示、打印）
    /// </summary>
    public class CheckBoxFieldEx : CheckBoxField, IDataField
    {
        /// <summary>
        /// Backing value for ColName; while empty the name falls back to DataField.
        /// </summary>
        private string _colName;

        public string ColName
        {
            get { return string.IsNullOrEmpty(_colName) ? DataField : _colName; }
            set { _colName = value; }
        }

        public bool ColVisible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        public bool PrtVisible { get; set; } = true;

        /// <summary>
        /// Format properties only satisfy IDataField; this column renders a check box and overrides
        /// no formatting method, so they do not affect its cells.
        /// </summary>
        public GlobalFormatType GlobalFormat { get; set; }

        public string GlobalFormatString { get; set; }

        public PriceGrantType PriceGrant { get; set; }
    }

    /// <summary>
    /// 单元格编辑事件：当前行（本页数据DtSource中的行，已写入新值）与列名
    /// </summary>
    public class GridViewCellEventArgs : EventArgs
    {
        public GridViewCellEventArgs(DataRow currentRow, string columnName)
        {
            CurrentRow = currentRow;
            ColumnName = columnName;
        }

        /// <summary>
        /// The row is the DtSource row itself, so a handler may change other columns; those changes
        /// stay even when Cancel restores the edited column.
        /// </summary>
        public DataRow CurrentRow { get; private set; }

        public string ColumnName { get; private set; }

        /// <summary>
        /// 处理程序拒绝本次修改时置true，单元格恢复原值
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// 表格列的类型转换（如 gv.Columns[i].As&lt;BoundFieldEx&gt;()）
    /// </summary>
    public static class DataFieldExtensions
    {
        /// <summary>
        /// A column of another type gives null rather than an exception, so callers must check the
        /// result.
        /// </summary>
        public static T As<T>(this DataControlField field) where T : DataControlField
        {
            return field as T;
        }
    }
}
