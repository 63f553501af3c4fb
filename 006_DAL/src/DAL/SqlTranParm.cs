/*
 * Holds one SQL text and its SqlParameter array as a pair of plain get/set properties. Neither
 * property validates, and both stay null until assigned.
 */
using System.Data.SqlClient;




namespace DAL
{
    public class SqlTranParm
    {
        private System.Data.SqlClient.SqlParameter[] _Parm;
        private string _strSql;

        public SqlTranParm()
        {
        }

        /// <summary>
        /// The array is stored and returned as the same reference, not copied.
        /// </summary>
        public System.Data.SqlClient.SqlParameter[] Parm
        {
            get
            {
                return _Parm;
            }
            set
            {
              _Parm = value;
            }
        }

        public string strSql
        {
            get
            {
                return _strSql;
            }
            set
            {
               _strSql = value;
            }
        }
    }
}
