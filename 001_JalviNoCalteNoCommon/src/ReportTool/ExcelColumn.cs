namespace JalviNo.CalteNo.Common.ReportTool
{
    /// <summary>
    /// 导出Excel的列定义（与前台表格列的属性同名）
    /// </summary>
    public class ExcelColumn
    {
        public string title { get; set; }
        public string field { get; set; }
        public int? width { get; set; }
        public string align { get; set; }

        /// <summary>
        /// 格式化器名称（同时是样式名称）
        /// </summary>
        public string formatter { get; set; } = "";
        public int colspan { get; set; } = 1;

        /// <summary>
        /// 分组号，-1表示不分组
        /// </summary>
        public int groupId { get; set; } = -1;
        public int orderIndex { get; set; }
    }

    /// <summary>
    /// 单元格值格式化
    /// </summary>
    /// <param name="value">单元格值</param>
    /// <param name="row">行数据</param>
    public delegate object ExcelColumnFormatter(object value, object row);
}
