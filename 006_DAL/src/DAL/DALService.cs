/*
 * Runs SQL against a database given by explicit server, database, login and password values. The
 * constructor stores them with null turned into empty text. GetSingle and ExecuteSql open a fresh
 * connection per call from ConnString and copy caller parameters in through AddParameters, while
 * GetData passes the same four values on to SqlHelper.Query2.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DAL;
using DBUtility;

namespace DBHelper
{
    /// <summary>
    /// 按给定服务器、数据库、登录名连接的数据访问实现
    /// </summary>
    public class DALService : IDAL
    {
        private readonly string _serverName;
        private readonly string _dataBase;
        private readonly string _dbLogin;
        private readonly string _dbPassword;

        public DALService(string ServerName, string DataBase, string DbLogin, string DbPassword)
        {
            // Storing empty text for null lets ConnString call Trim without a null check.
            _serverName = ServerName ?? string.Empty;
            _dataBase = DataBase ?? string.Empty;
            _dbLogin = DbLogin ?? string.Empty;
            _dbPassword = DbPassword ?? string.Empty;
        }

        /// <summary>
        /// 与 SqlHelper 相同格式的连接字符串
        /// </summary>
        private string ConnString()
        {
            // Values are trimmed, a connection attempt gives up after 5 seconds, and the local
            // host name and MMSSENDER application name identify the session on the server.
            return "Data Source=" + _serverName.Trim() + ";Initial Catalog=" + _dataBase.Trim() + ";User ID=" + _dbLogin.Trim() + ";Password=" + _dbPassword.Trim() + ";Connect Timeout=5;Workstation ID= " + System.Net.Dns.GetHostName().Trim() + ";Application Name=MMSSENDER";
        }

        /// <summary>
        /// 执行查询语句，返回第一个结果集
        /// </summary>
        public DataTable GetData(string sql, SqlParameter[] parameters)
        {
            return SqlHelper.Query2(sql, _serverName, _dataBase, _dbLogin, _dbPassword, parameters);
        }

        /// <summary>
        /// 执行语句，返回结果集的第一行第一列
        /// </summary>
        public object GetSingle(string sql, SqlParameter[] parameters)
        {
            using (SqlConnection connection = new SqlConnection(ConnString()))
            {
                using (SqlCommand command = new SqlCommand(sql, connection))
                {
                    AddParameters(command, parameters);
                    connection.Open();
                    // ExecuteScalar yields the first column of the first row, or null when there
                    // are no rows.
                    object result = command.ExecuteScalar();
                    // A SqlParameter can belong to only one command's collection, so clearing it
                    // lets the caller reuse the same array in a later call.
                    command.Parameters.Clear();
                    return result;
                }
            }
        }

        /// <summary>
        /// 在事务中执行语句，返回最后结果集的第一行第一列
        /// </summary>
        public object ExecuteSql(string sql, SqlParameter[] parameters)
        {
            using (SqlConnection connection = new SqlConnection(ConnString()))
            {
                connection.Open();
                // The transaction is opened on the same connection and handed to the command,
                // which ADO.NET requires once a transaction is pending on that connection.
                using (SqlTransaction tran = connection.BeginTransaction())
                using (SqlCommand command = new SqlCommand(sql, connection, tran))
                {
                    try
                    {
                        AddParameters(command, parameters);
                        object result = command.ExecuteScalar();
                        command.Parameters.Clear();
                        tran.Commit();
                        return result;
                    }
                    catch
                    {
                        // Any failure undoes every statement in the batch before the exception is
                        // rethrown unchanged.
                        tran.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// 空值参数按 DBNull 传入
        /// </summary>
        private static void AddParameters(SqlCommand command, SqlParameter[] parameters)
        {
            if (parameters == null)
            {
                return;
            }
            foreach (SqlParameter parameter in parameters)
            {
                // Null values are replaced on the caller's own parameter objects, because a
                // parameter whose Value is null is not sent and SQL Server reports it as missing.
                if (parameter.Value == null)
                {
                    parameter.Value = DBNull.Value;
                }
                command.Parameters.Add(parameter);
            }
        }
    }
}
