/*
 * Gives application services parameterized SQL access through DBHelper, along with the pieces they
 * share when building queries. These are a branch-scope condition appended to a WHERE clause,
 * readers that pull trimmed text or dates out of the JSON condition dictionary, and mapping of
 * result rows onto DTOs by column name. Callers build one List<SqlParameter> per query and let the
 * helpers add their parameters to it. They then pass it to QueryRows or QueryPage, which run the
 * SQL and map each row through ToDto.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Common;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.Core
{
    /// <summary>
    /// 应用服务基类：Web API控制器通过它读数据库（BaseController.BaseAS）
    /// </summary>
    public abstract class BaseAppService
    {
        /// <summary>
        /// 执行查询（参数化）
        /// </summary>
        protected static DataTable GetData(string sql, List<SqlParameter> parameters)
        {
            return DBHelper.GetData(sql, parameters.ToArray());
        }

        /// <summary>
        /// 分店的“供应商可见”标志（t_bd_branch_info.is_sup_visible，0-不可见）；分店不存在时为空串
        /// </summary>
        public string GetBranchSupVisible(string branchNo)
        {
            return CommonDAL.GetIsSupVisible(branchNo);
        }

        /// <summary>
        /// 按登录分店限定查询范围的条件（以 AND 开头）：
        /// 区域操作员看本区域的分店；总部（trade_type 0）看全部；加盟总店（trade_type 1）看以它为店头的分店和自己；其余只看本店。
        /// </summary>
        /// <param name="branchColumn">数据里的分店列，如 a.branch_no</param>
        protected internal static string BranchScopeSql(string branchColumn, string branchNo, string tradeType, bool isAreaLogin, string areaNo, List<SqlParameter> parameters)
        {
            // An area login wins over the trade type: the area condition is returned before
            // tradeType is looked at.
            if (isAreaLogin)
            {
                parameters.Add(new SqlParameter("@scope_area_no", areaNo ?? string.Empty));
                return " AND " + branchColumn + " IN (SELECT branch_no FROM t_bd_branch_info WHERE area_no = @scope_area_no)";
            }
            if (tradeType == "0")
            {
                return string.Empty;
            }
            // The scope parameter names are fixed, so the scope condition should be built once per
            // parameter list.
            parameters.Add(new SqlParameter("@scope_branch_no", branchNo ?? string.Empty));
            // Example: a franchise head branch B sees rows whose branch is B itself or whose
            // branch_header is B. Any other trade type falls through to the single-branch equality
            // below.
            if (tradeType == "1")
            {
                return " AND " + branchColumn + " IN (SELECT branch_no FROM t_bd_branch_info WHERE branch_header = @scope_branch_no OR branch_no = @scope_branch_no)";
            }
            return " AND " + branchColumn + " = @scope_branch_no";
        }

        /// <summary>
        /// 取条件的文字值（没有该条件时为空串）
        /// </summary>
        protected internal static string ParamStr(Dictionary<string, JToken> dicParams, string key)
        {
            JToken token;
            // A null dictionary, a missing key, a null entry or a JSON null all read as empty, so
            // callers test IsNullOrEmpty instead of checking for presence.
            if (dicParams == null || !dicParams.TryGetValue(key, out token) || token == null || token.Type == JTokenType.Null)
            {
                return string.Empty;
            }
            // Non-string tokens come back as their text, so a JSON number 5 yields "5".
            // Surrounding spaces are removed.
            return token.ToObject<string>().Trim();
        }

        /// <summary>
        /// 取日期条件，没有或不是日期时为null
        /// </summary>
        protected internal static DateTime? ParamDate(Dictionary<string, JToken> dicParams, string key)
        {
            DateTime value;
            // An empty condition fails TryParse and gives null. Parsing follows DateTime.TryParse
            // with the current culture.
            return DateTime.TryParse(ParamStr(dicParams, key), out value) ? value : (DateTime?)null;
        }

        /// <summary>
        /// 执行查询，每行按列名（不区分大小写）填入T的同名属性
        /// </summary>
        protected static List<T> QueryRows<T>(string sql, List<SqlParameter> parameters) where T : new()
        {
            return GetData(sql, parameters).Rows.Cast<DataRow>().Select(ToDto<T>).ToList();
        }

        /// <summary>
        /// 分页查询：total 为全部行数；page、rows 为空时返回全部行
        /// </summary>
        /// <param name="sql">不带排序的查询</param>
        /// <param name="orderBy">排序（查询结果的列）</param>
        protected static List<T> QueryPage<T>(string sql, string orderBy, List<SqlParameter> parameters, int? page, int? rows, out int total) where T : new()
        {
            // The count wraps the unsorted query as a derived table and gets fresh copies of the
            // parameters. That way the count command and the row query each hold their own
            // SqlParameter objects, because one SqlParameter cannot sit in two parameter
            // collections at once.
            total = SIConverter.TryInt(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM (" + sql + ") c", parameters.Select(Clone).ToArray()));
            // Unless both page and rows are given, every row is returned sorted, and total still
            // holds the full count.
            if (page == null || rows == null)
            {
                return QueryRows<T>("SELECT * FROM (" + sql + ") c ORDER BY " + orderBy, parameters);
            }
            var paged = parameters.Select(Clone).ToList();
            // Row numbers are 1-based and inclusive: page 3 with 20 rows gives @page_first 41 and
            // @page_last 60.
            paged.Add(new SqlParameter("@page_first", (page.Value - 1) * rows.Value + 1));
            paged.Add(new SqlParameter("@page_last", page.Value * rows.Value));
            return QueryRows<T>("SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY " + orderBy + ") AS page_row_no, c.* FROM (" + sql + ") c) p"
                + " WHERE page_row_no BETWEEN @page_first AND @page_last ORDER BY page_row_no", paged);
        }

        private static SqlParameter Clone(SqlParameter p)
        {
            // Only the name and value are copied. A null value becomes DBNull.Value, and the SQL
            // type is inferred again from the value.
            return new SqlParameter(p.ParameterName, p.Value ?? DBNull.Value);
        }

        /// <summary>
        /// 结果行转成T（按列名填同名属性，字符串去掉首尾空格）
        /// </summary>
        protected static T ToDto<T>(DataRow dataRow) where T : new()
        {
            var dto = new T();
            foreach (var pi in typeof(T).GetProperties())
            {
                // Read-only properties, properties without a matching column, and database NULLs
                // are skipped, so those properties keep whatever the parameterless constructor
                // set.
                if (!pi.CanWrite || !dataRow.Table.Columns.Contains(pi.Name) || dataRow[pi.Name] == DBNull.Value)
                {
                    continue;
                }
                Type t = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;
                object value = dataRow[pi.Name];
                // For a Nullable property the conversion targets the underlying type; for example,
                // a decimal column feeding an int? property goes through Convert.ChangeType to
                // int.
                pi.SetValue(dto, t == typeof(string) ? value.ToString().Trim() : Convert.ChangeType(value, t));
            }
            return dto;
        }

        /// <summary>
        /// 模糊查询的参数值（%query%）
        /// </summary>
        protected static SqlParameter Like(string query)
        {
            // The text is trimmed and wrapped in % on both sides, so "ab " becomes "%ab%".
            return new SqlParameter("@query", "%" + (query ?? string.Empty).Trim() + "%");
        }
    }
}
