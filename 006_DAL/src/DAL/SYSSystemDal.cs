/*
 * Reads and writes rows of t_sys_system keyed by sys_var_id, and looks up member binding and card
 * numbers by mobile in t_rm_vip_info. Each operation pairs a method that builds the SQL text with
 * one that builds the matching SqlParameter array, then hands both to SqlHelper. The overloads
 * that take server, database, login and password hand them to a DALService instead. Query results
 * come back as a DataTable, and DataRowToModel turns one row into a t_sys_system entity. The class
 * holds no fields, so calls share no state and need no set order.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using Model;


namespace DAL
{
    /// <summary>
    /// 数据访问类:SYSSystemDal
    /// </summary>
    public class SYSSystemDal
    {
        public SYSSystemDal()
        { }
        #region  BasicMethod

        #region  ExtensionMethod

        /// <summary>
        /// 得到一个对象实体
        /// </summary>

        public t_sys_system GetModel(string sys_var_id)
        {
            // The query text and its parameter come from the public builders below, so the
            // overload that takes credentials runs exactly the same statement.
            var vSql = GetModelSql();
            SqlParameter[] parameters = GetModelParamete(sys_var_id);
            var model = new t_sys_system();
            DataTable dt = SqlHelper.GetData(vSql.ToString(), parameters);

            // Only the first row of the default view is mapped and any further rows are ignored;
            // an empty result gives null, not an empty entity.
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.DefaultView[0]);
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Same lookup as the overload above, but run through a DALService opened from the given
        /// server, database and login instead of SqlHelper.
        /// </summary>
        public t_sys_system GetModel(string ServerName, string DataBase, string DbLogin, string DbPassword, string sys_var_id)
        {

            var vSql = GetModelSql();
            SqlParameter[] parameters = GetModelParamete(sys_var_id);
            var model = new t_sys_system();

            IDAL DataDal = new DALService(ServerName, DataBase, DbLogin, DbPassword);
            DataTable dt = DataDal.GetData(vSql.ToString(), parameters);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.DefaultView[0]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The select list must keep every column DataRowToModel reads, because the DataRowView
        /// indexer there throws for a column name that is not in the result.
        /// </summary>
        public string GetModelSql()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select sys_var_id, sys_var_name, sys_var_value, is_changed, sys_var_desc, sys_ver_flag, sys_inited, memo  ");
            strSql.Append("  from t_sys_system ");
            strSql.Append(" where sys_var_id=@sys_var_id ");
            return strSql.ToString();
        }

        /// <summary>
        /// Builds the single key parameter as VarChar(20); GetKeyParamete produces an identical
        /// array and is the one Exists uses.
        /// </summary>
        public SqlParameter[] GetModelParamete(string sys_var_id)
        {
            SqlParameter[] parameters = {					
					new SqlParameter("@sys_var_id", SqlDbType.VarChar,20)			};
            parameters[0].Value = sys_var_id;
            return parameters;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public t_sys_system DataRowToModel(DataRowView dr)
        {
            // Each column goes through ToString, so a database NULL (DBNull) becomes an empty
            // string in the entity, not null, and NULL cannot be told apart from ''.
            var model = new t_sys_system();

            model.sys_var_id = dr["sys_var_id"].ToString();
            model.sys_var_name = dr["sys_var_name"].ToString();
            model.sys_var_value = dr["sys_var_value"].ToString();
            model.is_changed = dr["is_changed"].ToString();
            model.sys_var_desc = dr["sys_var_desc"].ToString();
            model.sys_ver_flag = dr["sys_ver_flag"].ToString();
            model.sys_inited = dr["sys_inited"].ToString();
            model.memo = dr["memo"].ToString();

            return model;
        }
        #endregion

        #region 00常用基本封装


        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string sys_var_id)
        {
            // Sends the count(1) query with the key parameter; SqlHelper.Exists decides how the
            // count becomes a bool.
            return SqlHelper.Exists(GetExistsSql(), GetKeyParamete(sys_var_id));
        }

        public string GetExistsSql()
        {           
            return "select count(1) from t_sys_system where sys_var_id = @sys_var_id";
        }
        #region  新增SQL相关
        /// <summary>
        /// Statement and parameters are built separately, so a column added to GetInsertSql also
        /// needs a parameter of the same name in GetModelParamete(t_sys_system), and the other way
        /// round.
        /// </summary>
        public int Insert(t_sys_system modelInterface)
        {
            var vModel = modelInterface;          
            return SqlHelper.ExecuteSql(GetInsertSql(), GetModelParamete(vModel));
        }

        public string GetInsertSql()
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("insert into t_sys_system(");
            strSql.Append("sys_var_id,sys_var_name,sys_var_value,is_changed,sys_var_desc,sys_ver_flag,sys_inited,memo");
            strSql.Append(") values (");
            strSql.Append("@sys_var_id,@sys_var_name,@sys_var_value,@is_changed,@sys_var_desc,@sys_ver_flag,@sys_inited,@memo");
            strSql.Append(") ");
            return strSql.ToString();
        }
        #endregion

        #region  修改SQL相关       
        /// <summary>
        /// Uses the same full parameter set as Insert, so every column is overwritten and optional
        /// fields left null on the entity are written as NULL.
        /// </summary>
        public int Update(t_sys_system modelInterface)
        {
            var vModel = modelInterface;
            return SqlHelper.ExecuteSql(GetUpdateSql(), GetModelParamete(vModel));
        }

        public string GetUpdateSql()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update t_sys_system set ");
            // sys_var_id is set from and matched against the same @sys_var_id, so it stays
            // unchanged; this method cannot rename a key, and an id with no row updates nothing.
            strSql.Append(" sys_var_id = @sys_var_id , ");
            strSql.Append(" sys_var_name = @sys_var_name , ");
            strSql.Append(" sys_var_value = @sys_var_value , ");
            strSql.Append(" is_changed = @is_changed , ");
            strSql.Append(" sys_var_desc = @sys_var_desc , ");
            strSql.Append(" sys_ver_flag = @sys_ver_flag , ");
            strSql.Append(" sys_inited = @sys_inited , ");
            strSql.Append(" memo = @memo  ");
            strSql.Append(" where sys_var_id=@sys_var_id  ");
            return strSql.ToString();
        }

        #endregion

        #region GetModelParamete

        public SqlParameter[] GetKeyParamete(string sys_var_id)
        {
            SqlParameter[] parameters = {					
					new SqlParameter("@sys_var_id", SqlDbType.VarChar,20)			};
            parameters[0].Value = sys_var_id;
            return parameters;
        }

        public SqlParameter[] GetModelParamete(t_sys_system model)
        {
            SqlParameter[] parameters = {					
					new SqlParameter("@sys_var_id", SqlDbType.VarChar,20),
					new SqlParameter("@sys_var_name", SqlDbType.VarChar,40),
					new SqlParameter("@sys_var_value", SqlDbType.VarChar,80),
					new SqlParameter("@is_changed", SqlDbType.Char,2),
					new SqlParameter("@sys_var_desc", SqlDbType.VarChar,100),
					new SqlParameter("@sys_ver_flag", SqlDbType.Char,1),
					new SqlParameter("@sys_inited", SqlDbType.Char,1),
					new SqlParameter("@memo", SqlDbType.VarChar,20)};
            parameters[0].Value = model.sys_var_id;
            parameters[1].Value = model.sys_var_name;
            // From here on each optional field becomes DBNull.Value when null, so the column
            // receives SQL NULL rather than a parameter with no value.
            if (model.sys_var_value == null)
            {
                parameters[2].Value = DBNull.Value;
            }
            else
            {
                parameters[2].Value = model.sys_var_value;
            }
            if (model.is_changed == null)
            {
                parameters[3].Value = DBNull.Value;
            }
            else
            {
                parameters[3].Value = model.is_changed;
            }
            if (model.sys_var_desc == null)
            {
                parameters[4].Value = DBNull.Value;
            }
            else
            {
                parameters[4].Value = model.sys_var_desc;
            }
            if (model.sys_ver_flag == null)
            {
                parameters[5].Value = DBNull.Value;
            }
            else
            {
                parameters[5].Value = model.sys_ver_flag;
            }
            if (model.sys_inited == null)
            {
                parameters[6].Value = DBNull.Value;
            }
            else
            {
                parameters[6].Value = model.sys_inited;
            }
            if (model.memo == null)
            {
                parameters[7].Value = DBNull.Value;
            }
            else
            {
                parameters[7].Value = model.memo;
            }

            return parameters;
        }
        #endregion

        #endregion

        #endregion

        #region 微信接口
        /// <summary>
        /// 判断手机是否绑定微信
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
        public Boolean IsBindMobile(string mobile)
        {
            // The first branch needs a member row with this mobile and a non-empty openid; the
            // second branch does not use @mobile, so any operator with decision_flag '1' and a
            // non-empty openid makes the result true for every number.
            string sql = "select 1 from t_rm_vip_info where mobile=@mobile and isnull(openid,'')<>''"
                         + " union "
                         + " select 1 from t_sys_operator where decision_flag='1' and ISNULL(openid,'')<>'' ";
            DataTable dt = SqlHelper.GetData(sql, GetMobileParamete(mobile));
            return dt.Rows.Count > 0;
        }

        public string GetCardIDByMobile(string mobile)
        {
            // top 1 has no ORDER BY, so when one mobile has several bound rows the card returned
            // is not fixed; with no matching row, Rows[0] throws.
            string sql = "select top 1 card_id from t_rm_vip_info where mobile=@mobile and isnull(openid,'')<>''";
            DataTable dt = SqlHelper.GetData(sql, GetMobileParamete(mobile));
            return dt.Rows[0]["card_id"].ToString();
        }

        public string GetCardIDByMobile(string ServerName, string DataBase, string DbLogin, string DbPassword,string mobile)
        {
            string sql = "select top 1 card_id from t_rm_vip_info where mobile=@mobile and isnull(openid,'')<>''";

            // Runs the same query through a DALService built from the supplied credentials and
            // takes the scalar from GetSingle instead of reading a DataTable.
            IDAL DataDal = new DALService(ServerName, DataBase, DbLogin, DbPassword);

            return DataDal.GetSingle(sql, GetMobileParamete(mobile)).ToString();
        }

        private SqlParameter[] GetMobileParamete(string mobile)
        {
            // A null mobile is sent as an empty string, so the query then matches rows whose
            // mobile is ''; the object cast selects the name/value constructor, so the type is
            // inferred from the string.
            SqlParameter[] parameters = { new SqlParameter("@mobile", (object)(mobile ?? string.Empty)) };
            return parameters;
        }

        #endregion


    }
}
