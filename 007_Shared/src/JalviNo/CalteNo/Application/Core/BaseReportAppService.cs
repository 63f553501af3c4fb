/*
 * Runs row-per-record reports whose SQL each subclass builds in CreateReportSql, wrapping that SQL
 * as a derived table t. Query numbers the rows with ROW_NUMBER and returns one window;
 * CreateReportSum counts and sums the same SQL. CreateReportSum passes its own generation time as
 * reportTime. The result can be kept with SaveReportSum under operator and grid flag and read back
 * with GetReportSum, so later page queries given that time see the same data as the totals. The
 * snapshot store is static, so for a given T it is shared by every instance. All queries,
 * including the picker lookups, go through the overridable GetReportData.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using JalviNo.CalteNo.Common;
using Newtonsoft.Json.Linq;
using JalviNo.CalteNo.Application.Common;

namespace JalviNo.CalteNo.Application.Core
{
    /// <summary>
    /// 报表应用服务基类。子类给出报表数据源SQL（列名与T的属性同名，每行一条报表记录），
    /// 基类负责分页排序、合计行与记录数、汇总快照，以及报表条件的选择框（分店、操作员、类别、品牌）。
    /// </summary>
    /// <typeparam name="T">报表行实体类</typeparam>
    public abstract class BaseReportAppService<T> : BaseAppService where T : class, new()
    {
        /// <summary>
        /// 汇总快照，Key：操作员|表格标识
        /// </summary>
        private static readonly ConcurrentDictionary<string, ReportSumDTO<T>> _sumSnapshots = new ConcurrentDictionary<string, ReportSumDTO<T>>();

        /// <summary>
        /// 报表行的属性（按名称不区分大小写查找）
        /// </summary>
        protected static readonly PropertyInfo[] RowProperties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

        /// <summary>
        /// 报表数据源SQL。条件值一律加进 parameters；reportTime 有值时只取该时间以前的业务数据。
        /// </summary>
        protected abstract string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters);

        /// <summary>
        /// 未指定排序列（或指定的列不是报表列）时的排序列
        /// </summary>
        protected abstract string DefaultSortField { get; }

        #region 查询

        /// <summary>
        /// 执行报表（及选择框）的查询；默认查本库，取别的库的报表（旧账薄）覆盖它
        /// </summary>
        protected virtual DataTable GetReportData(string sql, List<SqlParameter> parameters)
        {
            return GetData(sql, parameters);
        }

        /// <summary>
        /// 分页查询：取排序后第 minRowNo 到 maxRowNo 行（从1开始，含两端）
        /// </summary>
        public virtual List<T> Query(int minRowNo, int maxRowNo, string sortField, bool isAsc, Dictionary<string, JToken> dicParams,
            string operId, string branchNo, string tradeType, bool isAreaLogin, string areaNo, DateTime? reportTime)
        {
            var parameters = new List<SqlParameter>();
            // The report SQL is built first because it adds its own condition parameters to the
            // list. The row-range parameters are appended afterwards, under names the report SQL
            // must not use.
            string reportSql = CreateReportSql(dicParams, operId, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters);
            // The requested sort field is used only after it has been mapped to a property name of
            // T, ignoring case. An unknown or empty name falls back to DefaultSortField.
            string sort = FindRowField(sortField) ?? DefaultSortField;
            string orderBy = "t." + sort + (isAsc ? " ASC" : " DESC");
            // When sorting by another column, the default column is added as a tie-breaker so rows
            // with equal values keep one order from page to page. For example, "SUP_NAME"
            // descending becomes "t.sup_name DESC, t.supcust_no ASC" when T has sup_name and the
            // default is supcust_no.
            if (!string.Equals(sort, DefaultSortField, StringComparison.OrdinalIgnoreCase))
            {
                orderBy += ", t." + DefaultSortField + " ASC";
            }
            // The rn column also comes back in each row; ToRow ignores it unless T has a property
            // with that name.
            string sql = "SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY " + orderBy + ") AS rn, t.* FROM (" + reportSql + ") t) r"
                + " WHERE r.rn BETWEEN @min_row_no AND @max_row_no ORDER BY r.rn";
            parameters.Add(new SqlParameter("@min_row_no", minRowNo));
            parameters.Add(new SqlParameter("@max_row_no", maxRowNo));
            DataTable dt = GetReportData(sql, parameters);
            return dt.Rows.Cast<DataRow>().Select(ToRow).ToList();
        }

        /// <summary>
        /// 生成合计：记录数、各数值列的合计（第一个文字列写“合计”）及生成时间
        /// </summary>
        public virtual ReportSumDTO<T> CreateReportSum(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo)
        {
            // One timestamp is taken up front and used both as the report's cut-off and as the
            // snapshot time, so the totals and any later pages filtered by it agree.
            DateTime time = DateTime.Now;
            var parameters = new List<SqlParameter>();
            string reportSql = CreateReportSql(dicParams, operId, branchNo, tradeType, isAreaLogin, areaNo, time, parameters);
            // Every decimal, int, long or double property of T is summed, whether nullable or not.
            // Each of them must therefore be a column of the report SQL, or the SUM fails.
            var sumColumns = RowProperties.Where(pi => IsNumeric(pi.PropertyType)).ToList();
            // The SQL is aggregate-only with no GROUP BY, so it returns exactly one row even when
            // the report is empty. In that case COUNT is 0 and each SUM is NULL, which ToRow
            // skips, leaving the property at its default.
            string sql = "SELECT COUNT(1) AS report_total"
                + string.Concat(sumColumns.Select(pi => ", SUM(t." + pi.Name + ") AS " + pi.Name))
                + " FROM (" + reportSql + ") t";
            DataTable dt = GetReportData(sql, parameters);
            // report_total has no matching property and is read separately below. Non-numeric
            // properties other than the label stay at their defaults.
            T row = ToRow(dt.Rows[0]);
            // The label goes into the first writable string property in the order GetProperties
            // returns them. A row type with no string property gets no label.
            var titleProperty = RowProperties.FirstOrDefault(pi => pi.PropertyType == typeof(string) && pi.CanWrite);
            if (titleProperty != null)
            {
                titleProperty.SetValue(row, "合计");
            }
            return new ReportSumDTO<T> { row = row, total = SIConverter.TryInt(dt.Rows[0]["report_total"]), time = time };
        }

        /// <summary>
        /// 保存汇总快照（报表“查询”时先生成合计，翻页时沿用）
        /// </summary>
        public void SaveReportSum(string operId, string gridFlag, ReportSumDTO<T> reportSum)
        {
            // A later save for the same operator and grid flag replaces the earlier snapshot.
            _sumSnapshots[SnapshotKey(operId, gridFlag)] = reportSum;
        }

        /// <summary>
        /// 取汇总快照，没有时返回null
        /// </summary>
        public ReportSumDTO<T> GetReportSum(string operId, string gridFlag)
        {
            ReportSumDTO<T> reportSum;
            return _sumSnapshots.TryGetValue(SnapshotKey(operId, gridFlag), out reportSum) ? reportSum : null;
        }

        private static string SnapshotKey(string operId, string gridFlag)
        {
            // A null part counts as empty, so a null and an empty operator id share a key.
            return (operId ?? string.Empty) + "|" + (gridFlag ?? string.Empty);
        }

        #endregion

        #region 选择框

        /// <summary>
        /// 查询分店（条件 query：编号或名称包含）
        /// </summary>
        public virtual List<BranchDTO> QueryBranches(Dictionary<string, JToken> dicParams)
        {
            // The search text is trimmed by ParamStr and wrapped in %. With no query condition the
            // pattern is %%, and every branch is returned.
            var parameters = new List<SqlParameter> { new SqlParameter("@query", "%" + ParamStr(dicParams, "query") + "%") };
            DataTable dt = GetReportData("SELECT branch_no, branch_name FROM t_bd_branch_info WHERE branch_no LIKE @query OR branch_name LIKE @query", parameters);
            return dt.Rows.Cast<DataRow>().Select(r => new BranchDTO { id = SIConverter.TryStr(r["branch_no"]).Trim(), name = SIConverter.TryStr(r["branch_name"]).Trim() }).ToList();
        }

        /// <summary>
        /// 按编号查询分店
        /// </summary>
        public virtual List<BranchDTO> QueryBranchById(string id)
        {
            // id must not be null, since it is trimmed before use. The match on branch_no is
            // exact.
            var parameters = new List<SqlParameter> { new SqlParameter("@branch_no", id.Trim()) };
            DataTable dt = GetReportData("SELECT branch_no, branch_name FROM t_bd_branch_info WHERE branch_no = @branch_no", parameters);
            return dt.Rows.Cast<DataRow>().Select(r => new BranchDTO { id = SIConverter.TryStr(r["branch_no"]).Trim(), name = SIConverter.TryStr(r["branch_name"]).Trim() }).ToList();
        }

        /// <summary>
        /// 查询操作员（编号或名称包含 query）
        /// </summary>
        public virtual List<OperDTO> QueryOpers(string query)
        {
            // Unlike the dictionary-based pickers, query is used as given, without trimming; a
            // null query searches with %% and lists every operator.
            var parameters = new List<SqlParameter> { new SqlParameter("@query", "%" + (query ?? string.Empty) + "%") };
            DataTable dt = GetReportData("SELECT oper_id, oper_name FROM t_sys_operator WHERE oper_id LIKE @query OR oper_name LIKE @query ORDER BY oper_id", parameters);
            return dt.Rows.Cast<DataRow>().Select(r => new OperDTO { id = SIConverter.TryStr(r["oper_id"]).Trim(), name = SIConverter.TryStr(r["oper_name"]).Trim() }).ToList();
        }

        /// <summary>
        /// 查询类别（条件 query：编号或名称包含）
        /// </summary>
        public virtual List<ItemClassDTO> QueryClsno(Dictionary<string, JToken> dicParams)
        {
            var parameters = new List<SqlParameter> { new SqlParameter("@query", "%" + ParamStr(dicParams, "query") + "%") };
            DataTable dt = GetReportData("SELECT item_clsno, item_clsname FROM t_bd_item_cls WHERE item_clsno LIKE @query OR item_clsname LIKE @query ORDER BY item_clsno", parameters);
            return dt.Rows.Cast<DataRow>().Select(r => new ItemClassDTO { id = SIConverter.TryStr(r["item_clsno"]).Trim(), name = SIConverter.TryStr(r["item_clsname"]).Trim() }).ToList();
        }

        /// <summary>
        /// 查询品牌（条件 query：编号或名称包含）
        /// </summary>
        public virtual List<ItemBrandDTO> QueryBrand(Dictionary<string, JToken> dicParams)
        {
            var parameters = new List<SqlParameter> { new SqlParameter("@query", "%" + ParamStr(dicParams, "query") + "%") };
            DataTable dt = GetReportData("SELECT item_brand, item_brandname FROM t_bd_item_brand WHERE item_brand LIKE @query OR item_brandname LIKE @query ORDER BY item_brand", parameters);
            return dt.Rows.Cast<DataRow>().Select(r => new ItemBrandDTO { id = SIConverter.TryStr(r["item_brand"]).Trim(), name = SIConverter.TryStr(r["item_brandname"]).Trim() }).ToList();
        }

        #endregion

        #region 辅助

        /// <summary>
        /// 报表列名（与T的属性同名，不区分大小写），不是报表列时为null
        /// </summary>
        protected static string FindRowField(string field)
        {
            if (string.IsNullOrEmpty(field))
            {
                return null;
            }
            // Case is ignored in the comparison, but the property's own spelling is returned, so
            // only a known column name reaches the ORDER BY.
            var property = RowProperties.FirstOrDefault(pi => string.Equals(pi.Name, field, StringComparison.OrdinalIgnoreCase));
            return property == null ? null : property.Name;
        }

        /// <summary>
        /// 按条件（日期 start_date/end_date 含当天、分店 branch_no、登录范围、汇总时间）组出条件，以 WHERE 开头
        /// </summary>
        /// <param name="alias">数据的别名（含 oper_date、branch_no 列）</param>
        protected static string DateBranchWhere(string alias, Dictionary<string, JToken> dicParams, string branchNo, string tradeType, bool isAreaLogin,
            string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            // Starts with WHERE 1 = 1 so that every condition below, and the branch scope, can be
            // appended with AND.
            string where = " WHERE 1 = 1";
            DateTime? startDate = ParamDate(dicParams, "start_date");
            if (startDate.HasValue)
            {
                where += " AND " + alias + ".oper_date >= @start_date";
                // Only the date part is kept, so a start date that carries a time still starts at
                // midnight.
                parameters.Add(new SqlParameter("@start_date", startDate.Value.Date));
            }
            DateTime? endDate = ParamDate(dicParams, "end_date");
            if (endDate.HasValue)
            {
                where += " AND " + alias + ".oper_date < @end_date";
                // The end bound is an exclusive midnight of the following day, so every time on
                // the end date itself is included.
                parameters.Add(new SqlParameter("@end_date", endDate.Value.Date.AddDays(1)));
            }
            string filterBranch = ParamStr(dicParams, "branch_no");
            // An empty branch_no or "ALL" adds no branch filter; the login scope below still
            // applies.
            if (!string.IsNullOrEmpty(filterBranch) && filterBranch != "ALL")
            {
                where += " AND " + alias + ".branch_no = @branch_no";
                parameters.Add(new SqlParameter("@branch_no", filterBranch));
            }
            if (reportTime.HasValue)
            {
                where += " AND " + alias + ".oper_date <= @report_time";
                // Unlike the date conditions, reportTime is inclusive and keeps its time part.
                parameters.Add(new SqlParameter("@report_time", reportTime.Value));
            }
            // The names added here are fixed, so the report SQL must not add its own @start_date,
            // @end_date, @branch_no or @report_time to the same list.
            return where + BranchScopeSql(alias + ".branch_no", branchNo, tradeType, isAreaLogin, areaNo, parameters);
        }

        /// <summary>
        /// 等于条件（条件有值时）
        /// </summary>
        protected static string EqualWhere(string column, string key, Dictionary<string, JToken> dicParams, List<SqlParameter> parameters)
        {
            string value = ParamStr(dicParams, key);
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            // The condition key becomes the parameter name. The key must therefore be usable as a
            // SQL parameter name and must not collide with other parameters in the list.
            parameters.Add(new SqlParameter("@" + key, value));
            return " AND " + column + " = @" + key;
        }

        private static bool IsNumeric(Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            // Other numeric types, such as float, short or byte, are not summed by
            // CreateReportSum.
            return t == typeof(decimal) || t == typeof(int) || t == typeof(long) || t == typeof(double);
        }

        /// <summary>
        /// 结果行转成报表行（按列名填同名属性）
        /// </summary>
        protected static T ToRow(DataRow dataRow)
        {
            return ToDto<T>(dataRow);
        }

        #endregion
    }
}
