using System.Data;
using System.Data.SqlClient;

namespace DBUtility
{
    /// <summary>
    /// 指定服务器、数据库的数据访问接口（用于按产品连接不同数据库）
    /// </summary>
    public interface IDAL
    {
        /// <summary>
        /// 执行查询语句，返回第一个结果集
        /// </summary>
        DataTable GetData(string sql, SqlParameter[] parameters);

        /// <summary>
        /// 执行语句，返回结果集的第一行第一列
        /// </summary>
        object GetSingle(string sql, SqlParameter[] parameters);

        /// <summary>
        /// 在事务中执行语句，返回最后结果集的第一行第一列（如 select @@IDENTITY）
        /// </summary>
        object ExecuteSql(string sql, SqlParameter[] parameters);
    }
}
