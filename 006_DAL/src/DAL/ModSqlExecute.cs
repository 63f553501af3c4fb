/*
 * Queues SQL statements with their parameters and then either runs the whole queue through
 * SqlHelper as one transaction or runs only the first entry as a query. The Add overloads build an
 * entry from a model according to its status, from a ready SqlTranParm, or from raw SQL text. The
 * SubmitChanges overloads that output flowid append a SCOPE_IDENTITY select to the last statement
 * and return SqlHelper's result as flowid. The read methods use only entry 0, and the paging
 * overload rewrites that SQL into a count query followed by a ROW_NUMBER window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;


namespace DAL
{
    public class ModSqlExecute
    {
        /// <summary>
        /// Shared by every method. Nothing in this class removes entries, so they build up across
        /// Add calls and are sent again on a later SubmitChanges.
        /// </summary>
        private List<SqlTranParm> objParms = new List<SqlTranParm>();
        public delegate List<SqlPart> CreateSqlPart();

        public ModSqlExecute()
        {
            if (objParms == null) objParms = new List<SqlTranParm>();
        }

        public void Add(IDALModel SqlParts)
        {
           
            // Only Insert, Update and Delete add an entry, and any other status is ignored.
            switch (SqlParts.SqlStatus)
            {
                case SqlPartStatus.Insert:
                    objParms.Add(SqlPart.InsertSql(SqlParts.TableName, SqlParts.CreateSqlPart()));
                    break;
                case SqlPartStatus.Update:
                    objParms.Add(SqlPart.UpdateSql(SqlParts.TableName, SqlParts.CreateSqlPart()));
                    break;
                case SqlPartStatus.Delete:
                    objParms.Add(SqlPart.DeleteSql(SqlParts.TableName, SqlParts.CreateSqlPart()));
                    break;
            }
        }

        public void Add(SqlTranParm objParm)
        {
            objParms.Add(objParm);
        }

        public void Add(String objParm)
        {
            objParms.Add(new SqlTranParm{strSql=objParm});
        }

        public bool SubmitChanges(out int flowid)
        {
            flowid = -1;
            if (objParms == null || objParms.Count == 0) return false;
            // This changes the stored last entry in place. A second call therefore appends another
            // ";select SCOPE_IDENTITY();" to the same statement.
            objParms[objParms.Count - 1].strSql+= ";select SCOPE_IDENTITY();";
            flowid = SqlHelper.ExecuteSqlTranReturn(objParms);
            // A negative helper result means failure. Exceptions from the helper are not caught
            // here, unlike the overloads that take a type or connection details without flowid.
            if (flowid < 0)
            {
                return false;
                
            }
            return true;
        }

        public bool SubmitChanges(string ServerName, string DataBase, string DbLogin, string DbPassword,out int flowid)
        {
            flowid = -1;
            if (objParms == null || objParms.Count == 0) return false;
            objParms[objParms.Count - 1].strSql += ";select SCOPE_IDENTITY();";
            flowid = SqlHelper.ExecuteSqlTranReturn(objParms,ServerName,DataBase,DbLogin,DbPassword);
            if (flowid < 0)
            {
                return false;

            }
            return true;
        }

        public bool SubmitChanges()
        {
            // Delegates with type 0, so this overload follows the same catch-and-return-false
            // path.
            return SubmitChanges(0);
        }

        public bool SubmitChanges(string ServerName, string DataBase, string DbLogin, string DbPassword)
        {
            if (objParms == null || objParms.Count == 0) return false;
            try
            {
                // Succeeds when the helper returns zero or more, and any exception becomes false.
                return SqlHelper.ExecuteSqlTranReturn(objParms, ServerName, DataBase, DbLogin, DbPassword) >= 0;
            }
            catch
            {
                return false;
            }
        }
        public bool SubmitChanges(int type)
        {
            int q = -1;

            if (objParms == null || objParms.Count == 0) return false;

            try
            {
                q = SqlHelper.ExecuteSqlTran(objParms, type);
            }
            catch
            {
                q = -1;
            }

  
            if (q < 0)
            {
                return false;
            }
            return true;
        }

 

        public object GetSingle()
        {
            object rt = null;
            // Reads only objParms[0], so an empty queue throws. A null Parm selects the helper
            // overload that takes no parameters.
            if (objParms[0].Parm == null)
            {
                rt = SqlHelper.GetSingle(objParms[0].strSql);
            }
            else
            {
                rt = SqlHelper.GetSingle(objParms[0].strSql, objParms[0].Parm);
            }
            return rt;
        }


        public System.Data.DataTable SelectData()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            if (objParms[0].Parm == null)
            {
                dt = SqlHelper.Query(objParms[0].strSql);
            }
            else
            {
                dt = SqlHelper.Query2(objParms[0].strSql,objParms[0].Parm);
            }
            return dt;
        }

        public System.Data.DataTable SelectData(string ServerName, string DataBase, string DbLogin, string DbPassword)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            if (objParms[0].Parm == null)
            {
                dt = SqlHelper.Query(objParms[0].strSql,ServerName,DataBase,DbLogin,DbPassword);
            }
            else
            {
                dt = SqlHelper.Query2(objParms[0].strSql,ServerName,DataBase,DbLogin,DbPassword, objParms[0].Parm);
            }
            return dt;
        }

        public System.Data.DataSet SelectData(string OrderByStr, int FromIndex, int PageIndex, int PageSize)
        {
            // PageIndex is zero-based. For PageIndex 2 and PageSize 10, the bounds are 20 and 30,
            // and the filter in NewSqlByPage (> 20 and <= 30) keeps row numbers 21 to 30.
            int intBeginRow = PageIndex * PageSize;
            int intEndRow = (PageIndex + 1) * PageSize;
            System.Data.DataSet ds = new System.Data.DataSet();
            if (objParms[0].Parm == null)
            {
                // The batch holds a count statement followed by the page statement, so the DataSet
                // receives the total count before the page rows.
                ds = SqlHelper.QueryDS(NewPageSql(objParms[0].strSql, OrderByStr, FromIndex, intBeginRow, intEndRow));
            }
            else
            {
                ds = SqlHelper.QueryDS(NewPageSql(objParms[0].strSql, OrderByStr, FromIndex, intBeginRow, intEndRow), objParms[0].Parm);
            }
            return ds;
        }
        public String TestSql(int index)
        {
            if (index >= 0 && index < objParms.Count)
            {
                return objParms[index].strSql;
            }
            else
                return "";
        }

        public String TestParm(int index)
        {
            if (index >= 0 && index < objParms.Count)
            {
                System.Text.StringBuilder a=new StringBuilder();
                // An entry without parameters gives "", which is the same result as an
                // out-of-range index.
                if (objParms[index].Parm == null) return "";
                for (int i = 0; i < objParms[index].Parm.Length; i++)
                {
                    if (a.Length > 0)
                    {
                        a.Append(",");
                    }
                    a.Append(objParms[index].Parm[i].ParameterName);
                    a.Append("=");
                    // Builds text such as "@id=5,@name=x", with each pair separated by a comma
                    // only after the first.
                    a.Append(objParms[index].Parm[i].Value);
                }
                return a.ToString();
            }
            else
                return "";
        }

        public String TestSqlCount()
        {
            return objParms.Count.ToString();
        }

        #region 封装分页SQL
        /// <summary>
        /// 分页SQL装载
        /// </summary>
        public string NewPageSql(string OldSql, string OrderByString, int FromIndex, int BeginRow, int EndRow)
        {
            // Places the count query first, and its trailing ";" separates it from the page query
            // in one batch.
            StringBuilder ReturnSql = new StringBuilder();
            ReturnSql.Append(NewCountSql(OldSql, FromIndex));
            ReturnSql.Append(NewSqlByPage(OldSql, OrderByString, FromIndex, BeginRow, EndRow));
            return ReturnSql.ToString();
        }

        /// <summary>
        /// 分页SQL
        /// </summary>
        public string NewSqlByPage(string OldSql, string OrderByString, int FromIndex, int BeginRow, int EndRow)
        {
            StringBuilder ReturnSql = new StringBuilder();
            ReturnSql.Append(" SELECT * FROM (");
            int intFromTmp = 0;
            // Each pass finds the next "FROM" in any letter case, starting one character after the
            // previous hit. FromIndex therefore picks the nth occurrence, which lets callers skip
            // FROMs inside subqueries.
            for (int i = 0; i < FromIndex; i++)
            {
                intFromTmp = OldSql.IndexOf("FROM", intFromTmp + 1, StringComparison.OrdinalIgnoreCase);
            }
            // For "SELECT a FROM t" with FromIndex 1, this produces "SELECT a  ,ROW_NUMBER() OVER
            // (ORDER BY a) AS EVMETORRowNo FROM t", with the row number added as the last select
            // column.
            ReturnSql.Append(OldSql.Insert(intFromTmp, " ," + "ROW_NUMBER() OVER (ORDER BY " + OrderByString + ") AS EVMETORRowNo "));
            ReturnSql.Append(" ) AS SISSTEMPTABLE ");
            // The lower bound is exclusive and the upper bound is inclusive, so consecutive pages
            // neither overlap nor skip a row.
            ReturnSql.Append(" WHERE EVMETORRowNo > " + BeginRow.ToString() + " and EVMETORRowNo <= " + EndRow.ToString() + " ");
            return ReturnSql.ToString();
        }

        /// <summary>
        /// 取总条数SQL
        /// </summary>
        public string NewCountSql(string OldSql, int FromIndex)
        {
            StringBuilder ReturnSql = new StringBuilder();
            ReturnSql.Append(" SELECT COUNT(*) ");
            int intFromTmp = 0;
            for (int i = 0; i < FromIndex; i++)
            {
                // Uses the same occurrence search as NewSqlByPage, so both queries cut the SQL at
                // the same FROM.
                intFromTmp = OldSql.IndexOf("FROM", intFromTmp + 1, StringComparison.OrdinalIgnoreCase);
            }
            // Keeps everything from that FROM to the end. For "SELECT a FROM t WHERE x=1" with
            // FromIndex 1, the result is " SELECT COUNT(*) FROM t WHERE x=1 ; ".
            ReturnSql.Append(OldSql.Substring(intFromTmp, OldSql.Length - intFromTmp));
            ReturnSql.Append(" ; ");
            return ReturnSql.ToString();
        }
        #endregion
    }
}
