/*
 * Static helpers for SQL Server access through the issESHOP5 connection string: fill a DataTable,
 * run a statement, or read a scalar. Each helper opens and closes its own connection. Param builds
 * the parameters that all of them take, and UploadBll uses ConnectionString to open its own
 * connection for transactions.
 */
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace EVMETOR.ISHOP4.DAL
{
    /// <summary>
    /// 数据库访问（连接串 issESHOP5）
    /// </summary>
    public static class DBHelper
    {
        public static string ConnectionString
        {
            // Read from configuration on every access. A missing entry makes the indexer return
            // null, and reading ConnectionString from it then throws NullReferenceException.
            get { return ConfigurationManager.ConnectionStrings["issESHOP5"].ConnectionString; }
        }

        /// <summary>
        /// 执行查询，返回结果表
        /// </summary>
        public static DataTable GetData(string sql)
        {
            var dt = new DataTable();
            using (var adapter = new SqlDataAdapter(sql, ConnectionString))
            {
                // Fill opens and closes the connection itself.
                adapter.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// 执行带参数的查询，返回结果表
        /// </summary>
        public static DataTable GetData(string sql, params SqlParameter[] parameters)
        {
            var dt = new DataTable();
            using (var adapter = new SqlDataAdapter(sql, ConnectionString))
            {
                adapter.SelectCommand.Parameters.AddRange(parameters);
                adapter.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// 执行带参数的语句，返回影响行数
        /// </summary>
        public static int ExecuteNonQuery(string sql, params SqlParameter[] parameters)
        {
            using (var conn = new SqlConnection(ConnectionString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                // The parameters join this command's collection, so each call needs newly built
                // SqlParameter objects.
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                // The result is the number of rows touched, or -1 for statements that report no
                // count.
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行带参数的语句，返回影响行数（同ExecuteNonQuery）
        /// </summary>
        public static int ExecuteSql(string sql, params SqlParameter[] parameters)
        {
            return ExecuteNonQuery(sql, parameters);
        }

        /// <summary>
        /// 执行带参数的查询，返回第一行第一列（没有行时为null）
        /// </summary>
        public static object ExecuteScalar(string sql, params SqlParameter[] parameters)
        {
            using (var conn = new SqlConnection(ConnectionString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                // A NULL in the first column comes back as DBNull, not null.
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// 建立参数（null按DBNull）
        /// </summary>
        public static SqlParameter Param(string name, object value)
        {
            // C# null becomes DBNull.Value. SqlClient infers the type from the value, so a string
            // is sent as NVarChar.
            return new SqlParameter(name, value ?? System.DBNull.Value);
        }
    }
}
