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
                adapter.Fill(dt);
            }
            return dt;
        }
    }
}
