/*
 * Wraps ADO.NET calls to SQL Server in static helpers. Each helper opens its own SqlConnection,
 * runs one statement or a batch, and closes the connection before returning. RunProcedure is the
 * exception: its reader keeps the connection until the caller closes it. Most helpers build their
 * connection string from Model.GlobalVar through connString1, while overloads taking server,
 * database, login and password use connString2. Batch helpers share one SqlCommand inside a single
 * transaction and clear its parameters between statements; GetSingle1, Query2 and QueryDS2 read
 * under ReadUncommitted transactions, and strSqlByTop only returns paging SQL text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;

namespace DAL
{
    /// <summary>
    /// 数据访问抽象基础类
    /// </summary>
    public class SqlHelper
    {
        public int Mulitipe = 0;

        /// <summary>
        /// Built once, when the class is first used, from the GlobalVar values of that moment;
        /// connString1 builds the same text on every call, so it reflects later changes to
        /// GlobalVar. Connect Timeout=5 limits opening a connection to five seconds, and
        /// Workstation ID carries this machine's DNS host name, which SQL Server reports as the
        /// client host.
        /// </summary>
        private static string connString = "Data Source=" + Model.GlobalVar.ServerName.Trim() + ";Initial Catalog=" + Model.GlobalVar.DataBase.Trim() + ";User ID=" + Model.GlobalVar.DbLogin.Trim() + ";Password=" + Model.GlobalVar.DbPassword.Trim() + ";Connect Timeout=5;Workstation ID= " + System.Net.Dns.GetHostName().Trim() + ";Application Name=MMSSENDER";
        #region connString
        /// <summary>
        /// 返回连接当前配置服务器和数据库的连接字符串
        /// </summary>
        private static string connString1()
        {
            // Read at each call, so a change to GlobalVar.ServerName or the other settings applies
            // to the next connection opened by any helper using connString1. Each value is
            // trimmed, so a null setting throws NullReferenceException here before any connection
            // is tried.
            string str = "Data Source=" + Model.GlobalVar.ServerName.Trim() + ";Initial Catalog=" + Model.GlobalVar.DataBase.Trim() + ";User ID=" + Model.GlobalVar.DbLogin.Trim() + ";Password=" + Model.GlobalVar.DbPassword.Trim() + ";Connect Timeout=5;Workstation ID= " + System.Net.Dns.GetHostName().Trim() + ";Application Name=MMSSENDER";
            return str;
        }
        /// <summary>
        /// 返回连接指定服务器和指定数据库的连接字符串
        /// </summary>
        private static string connString2(string ServerName, string DataBase, string DbLogin, string DbPassword)
        {
            // Same layout as connString1 but from caller-supplied values; it serves the overloads
            // that target another server or database, and a null argument throws
            // NullReferenceException on Trim.
            string str = "Data Source=" + ServerName.Trim() + ";Initial Catalog=" + DataBase.Trim() + ";User ID=" + DbLogin.Trim() + ";Password=" + DbPassword.Trim() + ";Connect Timeout=5;Workstation ID= " + System.Net.Dns.GetHostName().Trim() + ";Application Name=MMSSENDER";
            return str;
        }
        #endregion

        //对sql列表，返回-1失败，>=0是影响的行数
        public static int ExecuteSqlTran(List<SqlTranParm> sqls)
        {
            // Type 0 means parameters whose Value is null are left off the command rather than
            // sent as NULL.
            return ExecuteSqlTran(sqls, 0);
        }

        #region 调用带参数的存储过程
       
        /// <summary>
        /// 调用带参数的存储过程
        /// </summary>
        /// <param name="storedProcName">存储过程名称</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public static SqlDataReader RunProcedure(string storedProcName, IDataParameter[] parameters)
        {
            // The connection is not wrapped in using because the returned reader still needs it;
            // it is released only when the caller closes or disposes the reader.
            SqlConnection connection = new SqlConnection(connString1());
            connection.Open();
            SqlDataReader returnReader;
            SqlCommand command = BuildQueryCommand(connection, storedProcName, parameters);
            command.CommandType = CommandType.StoredProcedure;
            // CloseConnection ties the connection's lifetime to the reader, so a reader that is
            // never closed keeps a pooled connection busy.
            returnReader = command.ExecuteReader(CommandBehavior.CloseConnection);
            return returnReader;
        }
        /// <summary>
        /// 创建 SqlCommand 对象实例(用来返回一个整数值)	
        /// </summary>
        /// <param name="storedProcName">存储过程名</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns>SqlCommand 对象实例</returns>
        private static SqlCommand BuildQueryCommand(SqlConnection connection, string storedProcName, IDataParameter[] parameters)
        {
            SqlCommand command = new SqlCommand(storedProcName, connection);
            command.CommandType = CommandType.StoredProcedure;
            if (parameters != null)
            {
                // Each IDataParameter is cast to SqlParameter, so another provider's parameter
                // type throws InvalidCastException; a null array simply yields a command with no
                // parameters.
                foreach (SqlParameter parameter in parameters)
                {
                    command.Parameters.Add(parameter);
                }
            }
            return command;
        }
        #endregion

        #region 事务处理

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="sqls">多条SQL语句</param>		
        //type=0,表示param值为null不进行sql参数化 type=1 将值设置为Convert.DbNull，用于允许为空的值字段,type=2 如果设置为Convert.DbNull会报错。（值为null或DbNull对象）
        public static int ExecuteSqlTran(List<SqlTranParm> sqls, int type)
        {
            // Stays -1 if no statement runs, for example with an empty list or one whose entries
            // are all blank. Otherwise it ends up as the row count of the last statement executed,
            // not a total: statements affecting 3 and then 5 rows return 5.
            int result = -1;  //初始化错误状态
            using (SqlConnection conn = new SqlConnection(connString1()))
            {
                // One connection and one transaction cover the whole list, so either every
                // statement commits together at the end or, on any exception, all of them are
                // rolled back.
                conn.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = conn.BeginTransaction();
                try
                {
                    foreach (SqlTranParm tp in sqls)
                    {
                        string strsql = tp.strSql;
                        // Entries whose text trims to zero or one character are skipped without
                        // error.
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            if (tp.Parm != null)
                            {
                                foreach (SqlParameter param in tp.Parm)
                                {
                                    // Type 0 drops the null parameter, type 1 sends it as
                                    // DBNull.Value, and any other type adds it with Value still
                                    // null, which SQL Server reports as a parameter that was not
                                    // supplied.
                                    if (param.Value == null)
                                    {
                                        if (type == 0)
                                        {
                                            continue;
                                        }
                                        if (type == 1)
                                        {
                                            param.Value = DBNull.Value;
                                        }
                                    }
                                    cmd.Parameters.Add(param);
                                }
                            }
                            result = cmd.ExecuteNonQuery();
                            // Clearing detaches these SqlParameter objects, so the next statement
                            // starts with an empty collection and the same instances can be added
                            // to another command later; a SqlParameter may belong to only one
                            // collection at a time.
                            cmd.Parameters.Clear();
                        }
                    }
                    cmd.Transaction.Commit();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    result = -1;
                    cmd.Transaction.Rollback();
                    // Rollback runs before the rethrow, so callers see the exception and nothing
                    // from the batch is kept.
                    throw e;
                }
                catch (Exception ex)
                {
                    // Non-SQL exceptions, such as a NullReferenceException from an entry whose
                    // strSql is null, roll back the same way before being rethrown.
                    cmd.Transaction.Rollback();
                    throw ex;
                }
                finally
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Same single-transaction batch as ExecuteSqlTran, but each statement runs through
        /// ExecuteScalar. The method returns the first cell of the last statement that ran,
        /// converted to int, for example the value of a trailing SELECT SCOPE_IDENTITY().
        /// </summary>
        public static int ExecuteSqlTranReturn(List<SqlTranParm> sqls)
        {
            int result = -1;  //初始化错误状态
            using (SqlConnection conn = new SqlConnection(connString1()))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = conn.BeginTransaction();
                try
                {
                    foreach (SqlTranParm tp in sqls)
                    {
                        string strsql = tp.strSql;
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            if (tp.Parm != null)
                            {
                                foreach (SqlParameter param in tp.Parm)
                                {
                                    // Null-valued parameters are dropped, matching type 0 of
                                    // ExecuteSqlTran.
                                    if (param.Value != null) cmd.Parameters.Add(param);
                                }
                            }
                            // A statement that returns no rows gives null, which Convert.ToInt32
                            // turns into 0. A DBNull first cell throws InvalidCastException and a
                            // non-numeric string throws FormatException; either one rolls the
                            // whole batch back.
                            result = Convert.ToInt32(cmd.ExecuteScalar());

                            cmd.Parameters.Clear();
                        }
                    }
                    cmd.Transaction.Commit();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    result = -1;
                    cmd.Transaction.Rollback();
                    throw e;
                }
                catch (Exception ex)
                {
                    cmd.Transaction.Rollback();
                    throw ex;
                }
                finally
                {
                }
            }
            return result;
        }
        /// <summary>
        /// Behaves like the overload above except that the connection targets the given server and
        /// database through connString2.
        /// </summary>
        public static int ExecuteSqlTranReturn(List<SqlTranParm> sqls, string ServerName, string DataBase, string DbLogin, string DbPassword)
        {
            int result = -1;  //初始化错误状态
            using (SqlConnection conn = new SqlConnection(connString2(ServerName, DataBase, DbLogin, DbPassword)))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = conn.BeginTransaction();
                try
                {
                    foreach (SqlTranParm tp in sqls)
                    {
                        string strsql = tp.strSql;
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            if (tp.Parm != null)
                            {
                                foreach (SqlParameter param in tp.Parm)
                                {
                                    if (param.Value != null) cmd.Parameters.Add(param);
                                }
                            }
                            result = Convert.ToInt32(cmd.ExecuteScalar());

                            cmd.Parameters.Clear();
                        }
                    }
                    cmd.Transaction.Commit();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    result = -1;
                    cmd.Transaction.Rollback();
                    throw e;
                }
                catch (Exception ex)
                {
                    cmd.Transaction.Rollback();
                    throw ex;
                }
                finally
                {
                }
            }
            return result;
        }
        #endregion

        #region 执行简单SQL语句

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>影响的记录数</returns>
        public static int ExecuteSql(string sql)
        {
            int result;

            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                try
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand(sql, connection);
                    // Returns ExecuteNonQuery's count of rows changed; a statement that changes no
                    // rows in that sense, such as a plain SELECT, gives -1.
                    result = command.ExecuteNonQuery();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    throw e;
                }
            }
            return result;

        }

        /// <summary>
        /// 是否存在记录
        /// </summary>
        /// <param name="strSql"></param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public static bool Exists(string strSql, params SqlParameter[] cmdParms)
        {
            // The params overload of GetSingle runs strSql with the given parameters, and only the
            // first cell of the first row decides the result.
            object obj = GetSingle(strSql, cmdParms);
            int cmdResult;
            // No row at all, or a NULL first cell, counts as 0, so the method returns false.
            if ((object.Equals(obj, null)) || (object.Equals(obj, System.DBNull.Value)))
            {
                cmdResult = 0;
            }
            else
            {
                // The cell must print as an integer. A COUNT(*) of 4 gives "4" and true, while a
                // value such as 1.5, or text, throws FormatException from int.Parse.
                cmdResult = int.Parse(obj.ToString());
            }
            if (cmdResult == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 执行语句，返回结果集的第一行第一列
        /// </summary>
        public static object GetSingle(string sql)
        {
            object result = null;

            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                try
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand(sql, connection);
                    // Returns the first column of the first row, or null when the query yields no
                    // rows; a NULL cell comes back as DBNull.Value.
                    result = command.ExecuteScalar();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    throw e;
                }
            }
            return result;
        }

        public static object GetSingle1(string sql)
        {
            object result = null;

            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                SqlCommand command = null;
                try
                {
                    connection.Open();
                    command = new SqlCommand(sql, connection);
                    // ReadUncommitted lets this read see rows that other transactions have written
                    // but not yet committed, without taking shared locks. Commit then ends the
                    // transaction, and anything the SQL itself changed is kept.
                    command.Transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                    result = command.ExecuteScalar();
                    command.Transaction.Commit();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    if (command != null)
                        command.Transaction.Rollback();
                    throw e;
                }

            }
            return result;
        }
        public static object GetSingle1(string sql, params SqlParameter[] cmdParams)
        {
            object result = null;

            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                SqlCommand command = null;
                try
                {
                    command = new SqlCommand(sql, connection);
                    // Parameters are added as given: null Values are not converted to DBNull here
                    // as PrepareCommand does, and a null cmdParams array throws
                    // NullReferenceException.
                    foreach (SqlParameter param in cmdParams)
                    {
                        command.Parameters.Add(param);
                    }
                    connection.Open();
                    command.Transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                    result = command.ExecuteScalar();
                    command.Transaction.Commit();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    // The Transaction check covers a failure in Open or BeginTransaction, when no
                    // transaction exists yet to roll back.
                    if (command != null && command.Transaction != null)
                        command.Transaction.Rollback();
                    throw e;
                }

            }
            return result;
        }

        /// <summary>
        /// 执行语句，返回结果集的第一行第一列
        /// </summary>
        public static object GetSingle(string sql, params SqlParameter[] cmdParams)
        {
            object result = null;

            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                try
                {
                    SqlCommand command = new SqlCommand(sql, connection);
                    // These parameters stay attached to this command's collection after the method
                    // returns, so the same SqlParameter objects cannot be added to another command
                    // unless they are removed first.
                    foreach (SqlParameter param in cmdParams)
                    {
                        command.Parameters.Add(param);
                    }
                    connection.Open();
                    // Opening after the parameters are attached means a bad parameter array fails
                    // before any connection is taken from the pool.
                    result = command.ExecuteScalar();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    throw e;
                }

            }
            return result;
        }

        /// <summary>
        /// 执行查询语句，返回DataTable
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <returns>查询结果</returns>
        public static DataTable GetData(string SQLString, params SqlParameter[] cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    try
                    {
                        // Fill stores the result under the table name ds, and only Tables[0] is
                        // returned; further result sets of a batch are filled but not passed back.
                        DataSet ds = new DataSet();

                        // PrepareCommand opens the connection and turns null input values into
                        // DBNull, so parameters passed here may carry null.
                        PrepareCommand(cmd, connection, null, SQLString, cmdParms);
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        da.Fill(ds, "ds");
                        // Clearing detaches the parameters from this command so the caller can
                        // reuse them in another one.
                        cmd.Parameters.Clear();
                        return ds.Tables[0];
                    }
                    catch (System.Data.SqlClient.SqlException e)
                    {
                        // Only the message of the SqlException survives; its error number and
                        // other details are not carried into the new Exception.
                        throw new Exception(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// 准备SqlCommand：打开连接，设置语句、事务和参数
        /// </summary>
        private static void PrepareCommand(SqlCommand cmd, SqlConnection conn, SqlTransaction trans, string cmdText, SqlParameter[] cmdParms)
        {
            // Opening only when the connection is not already open lets callers pass a connection
            // that is in use, for example one holding the transaction given in trans.
            if (conn.State != ConnectionState.Open)
                conn.Open();
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            if (trans != null)
                cmd.Transaction = trans;
            cmd.CommandType = CommandType.Text;
            if (cmdParms != null)
            {
                foreach (SqlParameter parameter in cmdParms)
                {
                    // Only input and input-output parameters get DBNull for null; output and
                    // return-value parameters are left as they are, since the server fills them.
                    if ((parameter.Direction == ParameterDirection.InputOutput || parameter.Direction == ParameterDirection.Input) && parameter.Value == null)
                    {
                        parameter.Value = DBNull.Value;
                    }
                    cmd.Parameters.Add(parameter);
                }
            }
        }

        /// <summary>
        /// 检查输入的字符串是否有SQL攻击性代码
        /// </summary>
        /// <param name="str">需要检查的字符串</param>
        /// <returns></returns>
        public static bool SqlInjectCheck(string str)
        {
            // Null, empty or whitespace-only input passes with true. True means no listed pattern
            // was found, and false means a match.
            if (str == null || str.Trim() == "")
            {
                return true;
            }
            Regex reg = new Regex(@"\s");
            //去除所有空格.

            str = reg.Replace(str.Replace("%20", " "), "");//去掉攻击检测的空格表达式。
            // The alternatives match anywhere in the text, ignoring case, so any text merely
            // containing one also returns false. "Store" matches through "or", "10:30" through the
            // colon, and a single or double quote anywhere does the same.
            string sqlstr = @"select|insert|deletefrom|count\( |droptable|update|truncate|asc\( |mid\(|char\(|xp_cmdshell|execmaster|netlocalgroupadministrators|:|netuser|""|or|'";
            //sql 正则表达式
            if (Regex.IsMatch(str, sqlstr, RegexOptions.IgnoreCase))
            {
                return false;
            }
            return true;
        }

        #endregion

        #region 构建分页语句

        /// <summary>
        /// 构建获取指定表的指定范围数据的SQL语句。
        /// 适用SQL Server 2000, SQL Server 2005, SQL Server 2008 的数据库。
        /// </summary>
        /// <param name="OldSql">原始的SQL语句</param>
        /// <param name="tablepk">没有表名前缀的自动增长列，构建条件语句的时候用到，因为使用联合主键不知道使用些符号构建语句。</param>
        /// <param name="OnceNum">获取多少条数据</param>
        /// <param name="RowNum">从第几条开始获取数据</param>
        /// <returns></returns>
        public static string strSqlByTop(string OldSql, string[] tablepk, int OnceNum, int RowNum)
        {
            // Builds a format string in which {0} stands for OldSql, {1} for the inner ORDER BY
            // list and {2} for the outer one; string.Format fills them in at the end.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT TOP ");
            strSql.Append(OnceNum.ToString());
            // The NOT EXISTS removes every row among the first RowNum rows by key order, and TOP
            // OnceNum takes the next OnceNum rows. With tablepk {"Id"}, RowNum 20 and OnceNum 10,
            // the inner query holds the 20 lowest Id values and the outer query returns rows 21 to
            // 30 ordered by A.Id.
            strSql.Append(" * FROM ( {0} ) AS A WHERE NOT EXISTS( SELECT 'A' AS 'B' FROM ( ");
            strSql.Append(" SELECT TOP ");
            strSql.Append(RowNum.ToString());
            strSql.Append(" * FROM ( {0} ) AS TempTable ORDER BY {1} ) AS C WHERE ");

            StringBuilder strOrder = new StringBuilder();
            StringBuilder strOrderTemp = new StringBuilder();
            // Every key column except the last gets a trailing comma in the ORDER BY lists and a
            // trailing AND in the join condition, and the last is appended after the loop without
            // a separator. With {"OrderId","LineNo"} the condition reads A.OrderId=C.OrderId AND
            // A.LineNo=C.LineNo.
            for (int i = 0; i < tablepk.Length - 1; i++)
            {
                strOrder.Append(" TempTable.");
                strOrder.Append(tablepk[i]);
                strOrder.Append(" , ");

                strOrderTemp.Append(" A.");
                strOrderTemp.Append(tablepk[i]);
                strOrderTemp.Append(" , ");

                strSql.Append("A.");
                strSql.Append(tablepk[i]);
                strSql.Append("=");
                strSql.Append("C.");
                strSql.Append(tablepk[i]);
                strSql.Append(" AND ");
            }
            // tablepk must hold at least one column name; an empty array throws
            // IndexOutOfRangeException here.
            strOrder.Append(" TempTable.");
            strOrder.Append(tablepk[tablepk.Length - 1]);

            strOrderTemp.Append(" A.");
            strOrderTemp.Append(tablepk[tablepk.Length - 1]);

            strSql.Append("A.");
            strSql.Append(tablepk[tablepk.Length - 1]);
            strSql.Append("=");
            strSql.Append("C.");
            strSql.Append(tablepk[tablepk.Length - 1]);
            strSql.Append(" ) ");

            strSql.Append(" ORDER BY {2} ");

            // OldSql is passed as a Format argument, so braces inside it are kept as written. Key
            // names are appended into the format text itself, so a brace in a column name makes
            // Format throw. OldSql appears twice in the result and runs twice on the server.
            return string.Format(strSql.ToString(), OldSql, strOrder.ToString(), strOrderTemp.ToString());
        }

        #endregion

        #region 执行简单SQL语句

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>影响的记录数</returns>
        public static int ExecuteSql(string sql, params SqlParameter[] cmdParams)
        {
            int result = 0;
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                using (SqlCommand command = new SqlCommand(sql, connection))
                {
                    // A null cmdParams throws NullReferenceException, and null parameter values
                    // are passed as they are, not as DBNull.
                    foreach (SqlParameter param in cmdParams)
                    {
                        command.Parameters.Add(param);
                    }
                    connection.Open();
                    result = command.ExecuteNonQuery();
                }
            }
            return result;
        }

        /// <summary>
        /// 在事务中执行SQL语句，成功返回true
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>是否成功</returns>
        public static bool ExecuteSqlTran(string sql, params SqlParameter[] cmdParams)
        {


            int result = 0;
            using (SqlConnection connection = new SqlConnection(connString1()))
            {

                connection.Open();
                // The transaction covers a single statement. True comes back only after Commit,
                // while any failure rolls back and rethrows, so this method returns true or
                // throws.
                System.Data.SqlClient.SqlTransaction sqlTransaction = connection.BeginTransaction();
                using (SqlCommand command = new SqlCommand())
                {
                    command.CommandText = sql;
                    command.Connection = connection;
                    command.Transaction = sqlTransaction;

                    if (cmdParams != null)
                    {
                        foreach (SqlParameter param in cmdParams)
                        {
                            command.Parameters.Add(param);
                        }
                    }


                    try
                    {
                        result = command.ExecuteNonQuery();
                        sqlTransaction.Commit();
                    }
                    catch (System.Data.SqlClient.SqlException e)
                    {
                        sqlTransaction.Rollback();
                        throw e;
                    }
                    catch (Exception ex)
                    {
                        sqlTransaction.Rollback();
                        throw ex;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// 在指定数据库的事务中执行SQL语句，成功返回true
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>是否成功</returns>
        public static bool ExecuteSqlTran(string sql, string ServerName, string DataBase, string DbLogin, string DbPassword, params SqlParameter[] cmdParams)
        {


            int result = 0;
            // Behaves like the overload above, with the connection built from the given server,
            // database and login through connString2.
            using (SqlConnection connection = new SqlConnection(connString2(ServerName, DataBase, DbLogin, DbPassword)))
            {

                connection.Open();
                System.Data.SqlClient.SqlTransaction sqlTransaction = connection.BeginTransaction();
                using (SqlCommand command = new SqlCommand())
                {
                    command.CommandText = sql;
                    command.Connection = connection;
                    command.Transaction = sqlTransaction;

                    if (cmdParams != null)
                    {
                        foreach (SqlParameter param in cmdParams)
                        {
                            command.Parameters.Add(param);
                        }
                    }


                    try
                    {
                        result = command.ExecuteNonQuery();
                        sqlTransaction.Commit();
                    }
                    catch (System.Data.SqlClient.SqlException e)
                    {
                        sqlTransaction.Rollback();
                        throw e;
                    }
                    catch (Exception ex)
                    {
                        sqlTransaction.Rollback();
                        throw ex;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// 执行语句，返回结果集的第一行第一列
        /// </summary>
        public static object GetScalarTran(string sql,    params SqlParameter[] cmdParams)
        {
            object result = null;

            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                connection.Open();
                // Runs under a transaction of default isolation that is committed, so any changes
                // the SQL makes are kept while its first cell is returned; the result is null when
                // there are no rows.
                System.Data.SqlClient.SqlTransaction sqlTransaction = connection.BeginTransaction();
                using (SqlCommand command = new SqlCommand())
                {
                    command.CommandText = sql;

                    command.Connection = connection;
                    command.Transaction = sqlTransaction;
                    if (cmdParams != null)
                    {
                        foreach (SqlParameter param in cmdParams)
                        {
                            command.Parameters.Add(param);
                        }
                    }

                    try
                    {
                        result = command.ExecuteScalar();
                        sqlTransaction.Commit();
                    }
                    catch (System.Data.SqlClient.SqlException e)
                    {
                        sqlTransaction.Rollback();
                        throw e;
                    }
                    catch (Exception ex)
                    {
                        sqlTransaction.Rollback();
                        throw ex;
                    }
                }
            }

            return result;
        }
        #endregion

        #region 执行带参数的SQL语句

        #region 执行多条SQL语句，实现数据库事务。

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">多条SQL语句</param>		
        public static bool ExecuteSqlTran(ArrayList SQLStringList)
        {
            bool returnValue = false;
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                connection.Open();
                System.Data.SqlClient.SqlTransaction sqlTransaction = connection.BeginTransaction();
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                cmd.Connection = connection;
                cmd.Transaction = sqlTransaction;
                try
                {
                    for (int i = 0; i < SQLStringList.Count; i++)
                    {
                        // Each element becomes text through ToString, so non-string entries run as
                        // whatever text they print; entries of one character or less are skipped.
                        string strsql = SQLStringList[i].ToString();
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    sqlTransaction.Commit();
                    returnValue = true;
                }
                catch (System.Data.SqlClient.SqlException E)
                {
                    // Only a SqlException triggers an explicit Rollback here; other exceptions are
                    // rethrown directly from the next catch.
                    sqlTransaction.Rollback();
                    returnValue = false;
                    throw E;
                }
                catch (Exception E)
                {
                    throw E;
                }
                finally
                {

                }
            }
            return returnValue;
        }

        #endregion

        #region 执行多条SQL语句，实现数据库事务。

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="sqls">SQL语句及其参数</param>		
        public static bool ExecuteSqlTran(IDictionary sqls)
        {
            bool returnValue = false;
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                connection.Open();
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                cmd.Connection = connection;
                cmd.Transaction = connection.BeginTransaction();
                try
                {
                    // Statements run in the order the dictionary enumerates its keys, which for a
                    // Hashtable is not insertion order, so the batch must not depend on statement
                    // order.
                    foreach (string sql in sqls.Keys)
                    {
                        string strsql = sql;
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            // Each value must be a SqlParameter[]. Any other type throws
                            // InvalidCastException and a null value throws NullReferenceException,
                            // and the catch below handles both.
                            SqlParameter[] parameters = (SqlParameter[])sqls[strsql];
                            foreach (SqlParameter param in parameters)
                            {
                                cmd.Parameters.Add(param);
                            }

                            cmd.ExecuteNonQuery();
                            cmd.Parameters.Clear();
                        }
                    }
                    cmd.Transaction.Commit();
                    returnValue = true;
                }
                catch
                {
                    // Every exception is caught after the rollback, so the caller learns of a
                    // failure only through the false return.
                    cmd.Transaction.Rollback();
                    returnValue = false;
                }
                finally
                {

                }
            }
            return returnValue;
        }

        #endregion

        #region 执行多条SQL语句，实现数据库事务。

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="dic">参数及其SQL语句</param>		
        public static bool ExecuteSqlTran(Dictionary<SqlParameter[], string> dic)
        {
            bool returnValue = false;
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                connection.Open();
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                cmd.Connection = connection;
                cmd.Transaction = connection.BeginTransaction();

                // Keys are arrays compared by reference, so the same SQL text can be queued
                // several times with different parameter arrays.
                foreach (SqlParameter[] parameters in dic.Keys)
                {
                    string strsql = dic[parameters];
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        foreach (SqlParameter param in parameters)
                        {
                            cmd.Parameters.Add(param);
                        }

                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                // With no try/catch here, an exception from any statement leaves the method before
                // Commit and reaches the caller.
                cmd.Transaction.Commit();
                returnValue = true;

            }
            return returnValue;
        }

        #endregion

        #endregion

        #region 执行查询语句, 返回DataTable

        public static DataTable Query(string sql)
        {
            DataTable someTable = new DataTable();
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                // Opened explicitly, the connection stays open through Fill and is closed by the
                // using block on return; the filled DataTable holds its own copy of the rows and
                // needs no connection afterwards.
                connection.Open();
                dataAdapter.Fill(someTable);
                return someTable;

            }
        }

        /// <summary>
        /// Same as Query(string) but against the database reached through connString2.
        /// </summary>
        public static DataTable Query(string sql, string ServerName, string DataBase, string DbLogin, string DbPassword)
        {
            DataTable someTable = new DataTable();
            using (SqlConnection connection = new SqlConnection(connString2(ServerName, DataBase, DbLogin, DbPassword)))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                connection.Open();
                dataAdapter.Fill(someTable);
                return someTable;

            }
        }

        /// <summary>
        /// 执行查询语句, 返回DataTable
        /// </summary>
        public static DataTable Query2(string sql)
        {
            DataTable someTable = new DataTable();
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                connection.Open();
                // The Transaction must be assigned because SqlClient refuses to run a command on a
                // connection with a pending local transaction unless the command is enlisted in
                // it. The adapter's SelectCommand is this same command.
                command.Transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                dataAdapter.Fill(someTable);
                command.Transaction.Commit();
                return someTable;

            }
        }

        #endregion

        #region 执行查询语句, 返回DataSet

        /// <summary>
        /// 执行查询语句, 返回DataSet
        /// </summary>
        public static DataSet QueryDS(string sql)
        {
            DataSet ds = new DataSet();
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                connection.Open();
                // Fill adds one table per result set, named Table, Table1 and so on, so a batch of
                // several SELECTs yields several tables.
                dataAdapter.Fill(ds);
                return ds;
            }
        }

        /// <summary>
        /// 执行查询语句, 返回DataSet
        /// </summary>
        public static DataSet QueryDS(string sql, string OrderByStr, int FromIndex)
        {
            DataSet ds = new DataSet();
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                connection.Open();
                dataAdapter.Fill(ds);
                return ds;

            }
        }

        #endregion

        #region 执行带参数的查询语句，返回DataTable

        /// <summary>
        /// 执行查询语句, 返回DataTable
        /// </summary>
        public static DataTable Query(string sql, params SqlParameter[] cmdParams)
        {
            DataTable someTable = new DataTable();
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                // A null cmdParams throws NullReferenceException; null values are sent as given.
                foreach (SqlParameter param in cmdParams)
                {
                    command.Parameters.Add(param);
                }

                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                connection.Open();
                dataAdapter.Fill(someTable);

            }
            return someTable;
        }
        /// <summary>
        /// 执行查询语句, 返回DataTable
        /// </summary>
        public static DataTable Query2(string sql, params SqlParameter[] cmdParams)
        {
            DataTable someTable = new DataTable();
            using (SqlConnection connection = new SqlConnection(connString1()))
            {


                SqlCommand command = new SqlCommand(sql, connection);
                if (cmdParams != null)
                {
                    foreach (SqlParameter param in cmdParams)
                    {
                        // Parameters whose Value is null are left off, so a statement that still
                        // names them fails on the server as an undeclared variable instead of
                        // comparing with NULL.
                        if (param.Value != null) command.Parameters.Add(param);
                    }
                }

                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                connection.Open();
                command.Transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                dataAdapter.Fill(someTable);
                command.Transaction.Commit();
            }
            return someTable;
        }

        /// <summary>
        /// Same as Query2 with parameters, against the database reached through connString2.
        /// </summary>
        public static DataTable Query2(string sql, string ServerName, string DataBase, string DbLogin, string DbPassword, params SqlParameter[] cmdParams)
        {
            DataTable someTable = new DataTable();
            using (SqlConnection connection = new SqlConnection(connString2(ServerName, DataBase, DbLogin, DbPassword)))
            {


                SqlCommand command = new SqlCommand(sql, connection);
                if (cmdParams != null)
                {
                    foreach (SqlParameter param in cmdParams)
                    {
                        if (param.Value != null) command.Parameters.Add(param);
                    }
                }

                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                connection.Open();
                command.Transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                dataAdapter.Fill(someTable);
                command.Transaction.Commit();
            }
            return someTable;
        }

        /// <summary>
        /// /这个只能用于新连接库并且每一页的大小不能超过数据的总和，不然会报pageindex必须大于0的错误！！——跨库端，所以要单独写
        /// </summary>
        public static DataTable Query(int PageIndex, int PageNum, string sql)
        {
            DataTable someTable = new DataTable();
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                connection.Open();

                //分页取用法注意：在填充之前必须要把Connection open,不然页码中每页行数大大异常
                if (PageNum > 0)
                {
                    // PageIndex is passed as Fill's zero-based startRecord, so it counts rows, not
                    // pages: PageIndex 20 with PageNum 10 yields the 21st to 30th rows. The
                    // skipped rows are still read from the server and discarded, and a negative
                    // PageIndex throws ArgumentException.
                    dataAdapter.Fill(PageIndex, PageNum, new System.Data.DataTable[1] { someTable });
                }
                else
                {
                    // A PageNum of zero or less turns paging off and fills every row.
                    dataAdapter.Fill(someTable);
                }

            }
            return someTable;
        }
        /// <summary>
        /// /这个只能用于新连接库并且每一页的大小不能超过数据的总和，不然会报pageindex必须大于0的错误！！——跨库端，所以要单独写
        /// </summary>
        public static DataTable Query(int PageIndex, int PageNum, string sql, params SqlParameter[] cmdParams)
        {
            DataTable someTable = new DataTable();
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                foreach (SqlParameter param in cmdParams)
                {
                    command.Parameters.Add(param);
                }

                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                connection.Open();

                //分页取用法注意：在填充之前必须要把Connection open,不然页码中每页行数大大异常
                if (PageNum > 0)
                {
                    // Same row-offset paging as the overload above, with the parameters attached
                    // before the connection opens.
                    dataAdapter.Fill(PageIndex, PageNum, new System.Data.DataTable[1] { someTable });
                }
                else
                {
                    dataAdapter.Fill(someTable);
                }

            }
            return someTable;
        }

        /// <summary>
        /// 执行查询语句, 返回DataSet
        /// </summary>
        public static DataSet QueryDS(string sql, params SqlParameter[] cmdParams)
        {
            DataSet ds = new DataSet();
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                foreach (SqlParameter param in cmdParams)
                {
                    command.Parameters.Add(param);
                }

                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                connection.Open();
                dataAdapter.Fill(ds);

            }
            return ds;
        }
        public static DataSet QueryDS2(string sql, params SqlParameter[] cmdParams)
        {
            DataSet ds = new DataSet();
            using (SqlConnection connection = new SqlConnection(connString1()))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                foreach (SqlParameter param in cmdParams)
                {
                    command.Parameters.Add(param);
                }

                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                connection.Open();
                // As in Query2, the command must be enlisted in the ReadUncommitted transaction
                // for Fill to run, and every result set of the batch is read under it.
                command.Transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                dataAdapter.Fill(ds);
                command.Transaction.Commit();
            }
            return ds;
        }
        #endregion
    }
}
