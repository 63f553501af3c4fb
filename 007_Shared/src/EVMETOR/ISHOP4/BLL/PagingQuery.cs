/*
 * Fills a paging model with a total row count and either all rows or one page, using ROW_NUMBER
 * over the chosen order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 分页查询：按分页模型的页号、每页行数、排序取一页数据（GeAllData时取全部），填入总行数与本页数据
    /// </summary>
    public static class PagingQuery
    {
        /// <summary>
        /// columns为查询的列，fromWhere为FROM及WHERE部分；排序只接受sortable中的列，否则按defaultOrder
        /// </summary>
        public static PagingBase Fill(PagingBase page, string columns, string fromWhere, string defaultOrder, string[] sortable, params SqlParameter[] ps)
        {
            string col = (page.SortExpression ?? string.Empty).Trim();
            // The sort column must appear in sortable exactly as given, since it is put into the
            // SQL text. Anything else, including an empty one, falls back to defaultOrder.
            string order = sortable != null && sortable.Contains(col)
                ? col + ("DESC".Equals((page.SortDirection ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase) ? " DESC" : " ASC")
                : defaultOrder;
            // A SqlParameter can belong to only one parameter collection at a time, so each query
            // gets fresh copies of the caller's parameters.
            page.RowCount = Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) " + fromWhere, Clone(ps)));
            if (page.GeAllData)
            {
                page.ResultDt = DBHelper.GetData("SELECT " + columns + " " + fromWhere + " ORDER BY " + order, Clone(ps));
                return page;
            }
            int size = page.PageSize > 0 ? page.PageSize : 20;
            // PageIndex counts from 0: index 2 with size 20 takes row numbers 41 to 60.
            var all = Clone(ps).Concat(new[] { DBHelper.Param("@pg_first", page.PageIndex * size), DBHelper.Param("@pg_last", (page.PageIndex + 1) * size) }).ToArray();
            DataTable dt = DBHelper.GetData("SELECT * FROM (SELECT " + columns + ", ROW_NUMBER() OVER (ORDER BY " + order + ") AS pg_rn " + fromWhere
                + ") pg WHERE pg_rn > @pg_first AND pg_rn <= @pg_last ORDER BY pg_rn", all);
            // The helper row-number column is dropped, so ResultDt has only the requested columns.
            dt.Columns.Remove("pg_rn");
            page.ResultDt = dt;
            return page;
        }

        private static SqlParameter[] Clone(SqlParameter[] ps)
        {
            return ps.Select(p => (SqlParameter)((ICloneable)p).Clone()).ToArray();
        }
    }
}
