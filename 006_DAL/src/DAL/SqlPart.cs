/*
 * Describes one column of a statement: its name, its ready-made SqlParameter, whether it is a key,
 * and a value kind. The three static builders turn a list of these parts into INSERT, UPDATE or
 * DELETE text for a given table. Each returns the text and the collected parameters together in a
 * SqlTranParm. A null list or a blank table name makes a builder return null. The parts are only
 * read, never changed, so one list can feed several builders.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text; 

namespace DAL
{
    /// <summary>
    /// Sql工作单处理
    /// </summary>
    public class SqlPart
    {
        #region 参数变量声明
        /// <summary>
        /// The builders write this name into the SQL both as the column and, after '@', as the
        /// placeholder, so SqlParams must carry that same '@' name.
        /// </summary>
        private string _SqlPartName;
        /// <summary>
        /// Decides which clause the column lands in: AutoKeys is left out of INSERT, InKeys and
        /// AutoKeys form WHERE, and NotKeys forms SET.
        /// </summary>
        private SqlPartColumnType _SqlPartTypeE;
        /// <summary>
        /// Passed unchanged into SqlTranParm.Parm; the builders never create, copy or rename it.
        /// </summary>
        private SqlParameter _SqlParams;
        /// <summary>
        /// Stored and exposed only; none of the builders in this class read it.
        /// </summary>
        private SqlPartValueType _SqlPartValueE;
        #endregion
        #region Model

        public SqlPart()
        {

        }
        /// <summary>
        /// Fills all four fields at once; the parameterless constructor leaves them at their
        /// defaults.
        /// </summary>
        public SqlPart(string SPName, SqlParameter NewParams, SqlPartColumnType  SPE, SqlPartValueType SVE)
        {
            _SqlPartName = SPName;
            _SqlPartTypeE = SPE;
            _SqlParams = NewParams;
            _SqlPartValueE = SVE;
        }
        /// <summary>
        /// Sql列名称 并非数据类型参数名称
        /// </summary>
        public string SqlPartName
        {
            set { _SqlPartName = value; }
            get { return _SqlPartName; }
        }
        /// <summary>
        /// Sql列类型
        /// </summary>
        public SqlPartColumnType SqlPartTypeE
        {
            set { _SqlPartTypeE = value; }
            get { return _SqlPartTypeE; }
        }

        public SqlPartValueType SqlPartValueE
        {
            set { _SqlPartValueE = value; }
            get { return _SqlPartValueE; }
        }

        public SqlParameter SqlParams
        {
            set { _SqlParams = value; }
            get { return _SqlParams; }
        }
        #endregion
        #region 插入Sql语句处理
        /// <summary>
        /// 根据Sql列工作单处理结果集处理并返程Sql(For Insert)
        /// </summary>
        public static SqlTranParm InsertSql(string strtablename, List<SqlPart> modelDb)
        {
            // Both guards return null instead of throwing, so the result needs a null check; an
            // empty list passes and yields empty column and value lists.
            if (modelDb == null) return null;
            if (strtablename == null || strtablename.Trim().Length == 0) return null;

            SqlTranParm sresult = new SqlTranParm();
            List<SqlParameter> vc = new List<SqlParameter>();
            StringBuilder szPart = new StringBuilder();
            StringBuilder szKeys = new StringBuilder();
            StringBuilder szValues = new StringBuilder();

            //组合SQL
            szPart.Append("INSERT INTO ");
            szPart.Append(strtablename);
            // The table name is appended before string.Format runs, so braces in it would be read
            // as format items.
            szPart.Append("({0}) VALUES ({1})");
            for (int iLoop = 0; iLoop < modelDb.Count; iLoop++)
            {
                // AutoKeys columns stay out of the column and value lists, yet their parameter is
                // still added below, so Parm can hold more entries than the statement uses.
                if (modelDb[iLoop].SqlPartTypeE != SqlPartColumnType.AutoKeys)
                {
                    if (szKeys.Length > 0)
                    {
                        szKeys.Append(" , ");
                    }
                    szKeys.Append(modelDb[iLoop].SqlPartName);
                    if (szValues.Length > 0)
                    {
                        szValues.Append(" , ");
                    }
                    szValues.Append("@");
                    szValues.Append(modelDb[iLoop].SqlPartName);
                }

                vc.Add(modelDb[iLoop].SqlParams);
            }
            // Example: parts id(AutoKeys), name(NotKeys), code(InKeys) on table T give 'INSERT
            // INTO T(name , code) VALUES (@name , @code)' with three parameters, @id included.
            sresult.strSql = string.Format(szPart.ToString(), szKeys.ToString(), szValues.ToString());
            sresult.Parm = vc.ToArray();
            return sresult;
        }
        #endregion
        #region 修改Sql语句处理
        /// <summary>
        /// 根据Sql列工作单处理结果集处理并返程Sql(For Update)
        /// </summary>
        public static SqlTranParm UpdateSql(string strtablename, List<SqlPart> modelDb)
        {
            if (modelDb == null) return null;
            if (strtablename == null || strtablename.Trim().Length == 0) return null;

            SqlTranParm sresult = new SqlTranParm();
            List<SqlParameter> vc = new List<SqlParameter>();
            StringBuilder szPart = new StringBuilder();
            szPart.Append(" UPDATE ");
            szPart.Append(strtablename);
            szPart.Append(" SET  {0} WHERE ({1})");
            StringBuilder szUpdatePart = new StringBuilder();
            StringBuilder szWherePart = new StringBuilder();
            for (int iLoop = 0; iLoop < modelDb.Count; iLoop++)
            {
                //Sql 更新用主键声明
                if (modelDb[iLoop].SqlPartTypeE == SqlPartColumnType.InKeys || modelDb[iLoop].SqlPartTypeE == SqlPartColumnType.AutoKeys)
                {
                    if (szWherePart.Length > 0)
                    {
                        szWherePart.Append(" AND ");
                    }
                    szWherePart.Append(modelDb[iLoop].SqlPartName);
                    szWherePart.Append("=@");
                    szWherePart.Append(modelDb[iLoop].SqlPartName);
                }
                else if (modelDb[iLoop].SqlPartTypeE == SqlPartColumnType.NotKeys)
                {
                    if (szUpdatePart.Length > 0)
                    {
                        szUpdatePart.Append(" , ");
                    }
                    szUpdatePart.Append(modelDb[iLoop].SqlPartName);
                    szUpdatePart.Append("=@");
                    szUpdatePart.Append(modelDb[iLoop].SqlPartName);
                }
                vc.Add(modelDb[iLoop].SqlParams);
            }
            // Example: id(InKeys), name(NotKeys), qty(NotKeys) on T give ' UPDATE T SET
            // name=@name , qty=@qty WHERE (id=@id)' with all three parameters.
            sresult.strSql = string.Format(szPart.ToString(), szUpdatePart.ToString(), szWherePart.ToString());
            sresult.Parm = vc.ToArray();
            return sresult;
        }
        #endregion
        #region 删除Sql语句处理
        /// <summary>
        /// 根据Sql列工作单处理结果集处理并返程Sql(For Delete)
        /// </summary>
        public static SqlTranParm DeleteSql(string strtablename, List<SqlPart> modelDb)
        {
            if (modelDb == null) return null;
            if (strtablename == null || strtablename.Trim().Length == 0) return null;

            SqlTranParm sresult = new SqlTranParm();
            List<SqlParameter> vc = new List<SqlParameter>();
            StringBuilder szPart = new StringBuilder();
            StringBuilder szKeys = new StringBuilder();
            szPart.Append(" DELETE FROM ");
            szPart.Append(strtablename);
            szPart.Append(" WHERE ({0})");
            for (int iLoop = 0; iLoop < modelDb.Count; iLoop++)
            {
                // Unlike the insert and update builders, only key parts add a parameter here, so
                // Parm holds exactly the placeholders used in WHERE.
                if (modelDb[iLoop].SqlPartTypeE == SqlPartColumnType.InKeys || modelDb[iLoop].SqlPartTypeE == SqlPartColumnType.AutoKeys)
                {
                    if (szKeys.Length > 0)
                    {
                        szKeys.Append(" AND ");
                    }
                    szKeys.Append(modelDb[iLoop].SqlPartName);
                    szKeys.Append("=@");
                    szKeys.Append(modelDb[iLoop].SqlPartName);

                    vc.Add(modelDb[iLoop].SqlParams);
                }
            }
            // Example: id(InKeys), code(InKeys), name(NotKeys) on T give ' DELETE FROM T WHERE
            // (id=@id AND code=@code)' with two parameters.
            sresult.strSql = string.Format(szPart.ToString(), szKeys.ToString());
            sresult.Parm = vc.ToArray();
            return sresult;
        }
        #endregion
    }
}
