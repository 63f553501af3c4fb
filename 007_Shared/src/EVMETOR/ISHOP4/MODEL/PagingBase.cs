/*
 * Request-and-result holder for paged queries: the caller sets page, size, sort and filter fields,
 * and after the query RowCount and ResultDt hold the total and the page's rows. ItemOutDisDal
 * passes it straight to BLL.PagingQuery.Fill.
 */
using System.Data;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 分页查询：页号（从0开始）、每页行数、排序，查询后填入总行数和本页数据
    /// </summary>
    public class PagingBase
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        /// <summary>排序列（空为默认排序）</summary>
        public string SortExpression { get; set; }
        /// <summary>排序方向：ASC/DESC</summary>
        public string SortDirection { get; set; }
        /// <summary>取全部数据（不分页，打印、导出时）</summary>
        public bool GeAllData { get; set; }
        /// <summary>过滤窗口的过滤条件（BasePage.CreateFiltrateWhere所得，空为不过滤）</summary>
        public string FiltrateWhere { get; set; }
        /// <summary>总行数</summary>
        public int RowCount { get; set; }
        /// <summary>本页数据</summary>
        public DataTable ResultDt { get; set; }
    }
}
