/*
 * Plain holder for one edited grid cell; value is a string whatever the type of the column it came
 * from.
 */
namespace EVMETOR.ISHOP4.MODEL.Common
{
    /// <summary>
    /// 页面表格编辑后回传的一个单元格：行号、列名、值
    /// </summary>
    public class ItemJsonData
    {
        public int rowIndex { get; set; }
        public string colName { get; set; }
        public string value { get; set; }
    }
}
