/*
 * Stores one progress marker per business table and marker type in mess_t_sys_breakpoint.
 * GetBreakpoint reads the stored flow_id as trimmed text, and PutBreakpoint writes it with an
 * update followed, if needed, by an insert. Both methods get their parameter arrays from the two
 * private helpers, which turn null arguments into empty strings so the SQL always receives a
 * value.
 */
using System.Data;
using System.Data.SqlClient;
using DAL;

namespace BLL.DAL
{
    /// <summary>
    /// 数据访问类:mess_t_sys_breakpoint（各通知读取业务表时的断点）
    /// <para>一行对应一个业务表的一种断点类型（table_name + break_type），flow_id 是已处理到的最大流水号，
    /// 查询只取流水号大于断点的记录，所以断点前移后同一笔业务不会再次发送。</para>
    /// </summary>
    public class MessBreakpointDal
    {
        /// <summary>
        /// 读取断点；没有断点时返回空字符串
        /// </summary>
        /// <param name="tableName">业务表名</param>
        /// <param name="breakType">断点类型</param>
        public string GetBreakpoint(string tableName, string breakType)
        {
            string sql = "select flow_id from mess_t_sys_breakpoint where table_name=@table_name and break_type=@break_type";
            DataTable dt = SqlHelper.GetData(sql, KeyParameters(tableName, breakType));
            // A missing row is reported as an empty string. The queries in DataOfSqlServer treat
            // that as "no breakpoint" and leave out their flow_id filter entirely.
            if (dt.Rows.Count == 0)
            {
                return string.Empty;
            }
            // The value is trimmed so that surrounding spaces in the stored text do not end up
            // inside the @point parameter that the queries compare against.
            return SIGfunc.TryStr(dt.Rows[0]["flow_id"]).Trim();
        }

        /// <summary>
        /// 写入断点：已有则更新，没有则新增
        /// </summary>
        /// <param name="tableName">业务表名</param>
        /// <param name="flowId">已处理到的流水号</param>
        /// <param name="memo">说明（哪项通知写的断点）</param>
        /// <param name="breakType">断点类型</param>
        /// <returns>写入成功返回 true</returns>
        public bool PutBreakpoint(string tableName, string flowId, string memo, string breakType)
        {
            string updateSql = "update mess_t_sys_breakpoint set flow_id=@flow_id, memo=@memo, oper_date=GETDATE() "
                             + "where table_name=@table_name and break_type=@break_type";
            int rows = SqlHelper.ExecuteSql(updateSql, FullParameters(tableName, flowId, memo, breakType));
            // The update matches on the same key that GetBreakpoint reads. Any matched row counts
            // as affected, even one whose flow_id is unchanged, so the insert below runs only when
            // the key is new.
            if (rows > 0)
            {
                return true;
            }

            string insertSql = "insert into mess_t_sys_breakpoint(table_name, break_type, flow_id, memo, oper_date) "
                             + "values(@table_name, @break_type, @flow_id, @memo, GETDATE())";
            // New parameter objects are created for the insert, because ADO.NET will not add a
            // SqlParameter that is still held by another command's collection.
            return SqlHelper.ExecuteSql(insertSql, FullParameters(tableName, flowId, memo, breakType)) > 0;
        }

        /// <summary>
        /// Key parameters for the lookup. A null table name or type becomes empty text, which
        /// matches only rows stored with an empty key.
        /// </summary>
        private static SqlParameter[] KeyParameters(string tableName, string breakType)
        {
            return new SqlParameter[]
            {
                new SqlParameter("@table_name", SqlDbType.VarChar, 50) { Value = tableName ?? string.Empty },
                new SqlParameter("@break_type", SqlDbType.VarChar, 10) { Value = breakType ?? string.Empty }
            };
        }

        private static SqlParameter[] FullParameters(string tableName, string flowId, string memo, string breakType)
        {
            return new SqlParameter[]
            {
                new SqlParameter("@table_name", SqlDbType.VarChar, 50) { Value = tableName ?? string.Empty },
                new SqlParameter("@break_type", SqlDbType.VarChar, 10) { Value = breakType ?? string.Empty },
                new SqlParameter("@flow_id", SqlDbType.VarChar, 30) { Value = flowId ?? string.Empty },
                new SqlParameter("@memo", SqlDbType.VarChar, 100) { Value = memo ?? string.Empty }
            };
        }
    }
}
