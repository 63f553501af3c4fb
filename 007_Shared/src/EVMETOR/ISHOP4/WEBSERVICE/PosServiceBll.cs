/*
 * Shared plumbing for the partial POS service class. It holds a connection test, the system
 * parameter lookup, thin wrappers over DBHelper for queries, commands, scalars and parameters, and
 * converters that accept null. It also has a transaction helper; its callbacks run their
 * statements through the Exec and Scalar overloads that take a connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS服务（PosService.asmx）的业务逻辑：按业务分在几个部分文件中
    /// </summary>
    public partial class PosServiceBll
    {
        /// <summary>
        /// 测试数据库连接
        /// </summary>
        public bool TestConnection()
        {
            object o = DBHelper.ExecuteScalar("SELECT 1");
            // True only when the scalar is non-null and converts to 1.
            return o != null && Convert.ToInt32(o) == 1;
        }

        /// <summary>
        /// 取系统参数（t_sys_system），不存在时返回默认值
        /// </summary>
        public string GetSystemValue(string varId, string defaultValue)
        {
            return PubClass.GetSystemValue(varId, defaultValue);
        }

        private static DataTable Query(string sql, params SqlParameter[] ps)
        {
            return DBHelper.GetData(sql, ps);
        }

        private static int Exec(string sql, params SqlParameter[] ps)
        {
            return DBHelper.ExecuteNonQuery(sql, ps);
        }

        private static object Scalar(string sql, params SqlParameter[] ps)
        {
            return DBHelper.ExecuteScalar(sql, ps);
        }

        private static SqlParameter P(string name, object value)
        {
            return DBHelper.Param(name, value);
        }

        private static string Str(object value)
        {
            // null and DBNull become an empty string; other values are trimmed, which strips the
            // padding of fixed-width char columns.
            return value == null || value == DBNull.Value ? string.Empty : value.ToString().Trim();
        }

        private static decimal Dec(object value)
        {
            // null and DBNull become 0; any other value must be convertible or Convert.ToDecimal
            // throws.
            return value == null || value == DBNull.Value ? 0m : Convert.ToDecimal(value);
        }

        /// <summary>
        /// 在一个事务中执行若干语句，全部成功才提交
        /// </summary>
        private static void InTransaction(Action<SqlConnection, SqlTransaction> work)
        {
            using (var conn = new SqlConnection(DBHelper.ConnectionString))
            {
                // work must issue its statements through the overloads that take conn and trans so
                // they belong to this transaction.
                conn.Open();
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    work(conn, trans);
                    // Commit happens whenever work returns normally, including an early return. If
                    // work throws, Commit is skipped and disposing the uncommitted transaction
                    // rolls it back.
                    trans.Commit();
                }
            }
        }

        private static int Exec(SqlConnection conn, SqlTransaction trans, string sql, params SqlParameter[] ps)
        {
            using (var cmd = new SqlCommand(sql, conn, trans))
            {
                // The parameters are attached to this command, so each call needs fresh
                // SqlParameter objects; one already added to another collection throws.
                cmd.Parameters.AddRange(ps);
                return cmd.ExecuteNonQuery();
            }
        }

        private static object Scalar(SqlConnection conn, SqlTransaction trans, string sql, params SqlParameter[] ps)
        {
            using (var cmd = new SqlCommand(sql, conn, trans))
            {
                cmd.Parameters.AddRange(ps);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// 把“'a','b'”形式的编号列表拆成参数，返回IN (...)中的参数名列表
        /// </summary>
        private static string InList(string quotedList, string prefix, List<SqlParameter> ps)
        {
            var names = new List<string>();
            foreach (string part in (quotedList ?? string.Empty).Split(','))
            {
                string v = part.Trim().Trim('\'').Trim();
                if (v.Length == 0) continue;
                // Example: "'01', '02'" with prefix "b" adds @b0 = 01 and @b1 = 02 and returns
                // "@b0,@b1". Blank parts are skipped and do not use up a number.
                string name = "@" + prefix + names.Count;
                names.Add(name);
                ps.Add(P(name, v));
            }
            return string.Join(",", names);
        }
    }
}
