/*
 * Helpers that copy, filter, sort and map DataTables. Where, OrderBy, WhereThenOrderBy and ToList
 * extend object, so they can be called on any value but throw InvalidCastException unless it is a
 * DataTable. The three filter and sort helpers return the input table itself when it has no rows
 * or columns or when the expression is blank, so a caller may get back the same instance rather
 * than a copy. Filtered results start from dt.Clone(), which copies the schema, and are filled
 * with each matching row's values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
namespace WxMessageSend.Comm
{
    public static class DataTableTools
    {
        /// <summary>
        /// 克隆DataTable
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static DataTable DeepClone(DataTable dt)
        {
            // Copies only column names and types, not keys, constraints, defaults or expressions,
            // then copies values row by row by column name. A table with no columns gives null
            // rather than an empty table.
            if (dt == null)
                return null;
            if (dt.Columns == null || dt.Columns.Count <= 0)
                return null;

            DataTable clone = new DataTable();
            DataColumn column = null;
            DataColumnCollection columns = dt.Columns;
            foreach (DataColumn column2 in columns)
            {
                column = new DataColumn();
                column.ColumnName = column2.ColumnName;
                column.DataType = column2.DataType;
                clone.Columns.Add(column);
            }

            DataRow clonedRow = null;
            foreach (DataRow row in dt.Rows)
            {
                clonedRow = clone.NewRow();
                foreach (DataColumn column2 in columns)
                {
                    clonedRow[column2.ColumnName] = row[column2.ColumnName];
                }
                clone.Rows.Add(clonedRow);
            }

            return clone;
        }
        /// <summary>
        /// 按照指定的条件过滤表
        /// </summary>
        /// <param name="o"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static DataTable Where(this object o, string expression)
        {
            // A null argument also fails this is check, so null throws here before the later dt ==
            // null test is reached.
            if (!(o is DataTable))
                throw new InvalidCastException("type error in param o");
            DataTable dt = (DataTable)o;

            if (dt == null || dt.Rows == null || dt.Rows.Count <= 0
                || dt.Columns.Count <= 0)
                return dt;

            if (string.IsNullOrWhiteSpace(expression))
                return dt;

            DataTable dtResult = dt.Clone();
            // Select takes DataColumn expression syntax, such as "card_id = '1001'"; a malformed
            // expression throws at this point.
            DataRow[] drs = dt.Select(expression);
            if (drs == null)
                return dtResult;

            foreach (DataRow dr in drs)
            {
                // ItemArray copies the values, so result rows are independent of the source rows.
                dtResult.Rows.Add(dr.ItemArray);
            }
            return dtResult;
        }

        /// <summary>
        /// 按照指定的字段排序
        /// </summary>
        /// <param name="o"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public static DataTable OrderBy(this object o, string sort)
        {
            if (!(o is DataTable))
                throw new InvalidCastException("type error in param o");
            DataTable dt = (DataTable)o;

            if (dt == null || dt.Rows == null || dt.Rows.Count <= 0
                || dt.Columns.Count <= 0)
                return dt;

            if (string.IsNullOrWhiteSpace(sort))
                return dt;

            // Setting Sort on DefaultView also changes the source table's shared default view;
            // ToTable then copies the rows into a new table in view order.
            DataView dv = dt.DefaultView;
            dv.Sort = sort;
            dt = dv.ToTable();
            return dt;
        }

        /// <summary>
        /// 过滤表并排序
        /// </summary>
        /// <param name="o"></param>
        /// <param name="expression"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public static DataTable WhereThenOrderBy(this object o, string expression, string sort)
        {
            if (!(o is DataTable))
                throw new InvalidCastException("type error in param o");
            DataTable dt = (DataTable)o;

            if (dt == null || dt.Rows == null || dt.Rows.Count <= 0
                || dt.Columns.Count <= 0)
                return dt;

            // A blank filter returns the source unsorted even when sort is given, so sorting on
            // its own needs OrderBy.
            if (string.IsNullOrWhiteSpace(expression))
                return dt;

            DataTable dtResult = dt.Clone();

            // The second argument of Select is a sort string such as "flow_id DESC".
            DataRow[] drs = string.IsNullOrWhiteSpace(sort) ? dt.Select(expression) :
                dt.Select(expression, sort);
            if (drs == null)
                return dtResult;

            foreach (DataRow dr in drs)
            {
                dtResult.Rows.Add(dr.ItemArray);
            }
            return dtResult;
        }

        /// <summary>
        /// 将数据表转换为简单对象集合，列名对应entity的属性名
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="o"></param>
        /// <returns></returns>
        public static List<T> ToList<T>(this object o)
        {
            if (!(o is DataTable))
                throw new InvalidCastException("type error in param o");
            DataTable dt = (DataTable)o;

            List<T> lstT = new List<T>();
            // T needs a public parameterless constructor for Activator.CreateInstance<T>.
            List<PropertyInfo> lstPi = new List<PropertyInfo>(typeof(T).GetProperties());

            foreach (DataRow row in dt.Rows)
            {
                T entity = Activator.CreateInstance<T>();
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    // Columns match properties by exact, case-sensitive name, and unmatched
                    // columns are skipped.
                    PropertyInfo pi = lstPi.Find(p => p.Name == dt.Columns[i].ColumnName);
                    if (pi != null)
                    {
                        // A DBNull value leaves the property at its default. SetValue does no type
                        // conversion, so a column whose type differs from the property type
                        // throws.
                        if (!Convert.IsDBNull(row[i]))
                            pi.SetValue(entity, row[i], null);
                    }
                }
                lstT.Add(entity);
            }
            return lstT;
        }
    }
}
