/*
 * Gives the tests direct SqlClient access to the database named by DBHelper.ConnectionString, so
 * seeding and checks bypass the code under test. Exec runs a statement and returns its
 * affected-row count, Query fills a DataTable, and P builds the parameters both accept. Each call
 * opens and closes its own connection.
 */
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;

namespace JalviNo.Tests
{
    /// <summary>
    /// Seeds and reads rows for tests through SqlClient, as the program reaches the database.
    /// </summary>
    public static class Db
    {
        public static int Exec(string sql, params SqlParameter[] parameters)
        {
            using (var conn = new SqlConnection(DBHelper.ConnectionString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        public static DataTable Query(string sql, params SqlParameter[] parameters)
        {
            var table = new DataTable();
            // SqlDataAdapter.Fill opens and closes the connection itself, so no explicit Open is
            // needed here.
            using (var adapter = new SqlDataAdapter(sql, DBHelper.ConnectionString))
            {
                adapter.SelectCommand.Parameters.AddRange(parameters);
                adapter.Fill(table);
            }
            return table;
        }

        public static SqlParameter P(string name, object value)
        {
            return new SqlParameter(name, value);
        }
    }
}
