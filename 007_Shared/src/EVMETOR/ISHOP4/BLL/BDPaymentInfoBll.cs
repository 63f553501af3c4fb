/*
 * Maintains payment codes in t_bd_payment_info, each identified by pay_way together with pay_flag.
 * Reads return the yes/no style flags as display text through one shared select list. Insert and
 * Update take raw flag values from one parameter builder. Delete refuses codes already used in
 * payment flow records.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 账务代码（t_bd_payment_info）
    /// </summary>
    public partial class BDPaymentInfoBll
    {
        /// <summary>
        /// A flag of '1' shows as 是 and anything else as 否, except acc_flag, where '1' shows as
        /// 不启用. The acc_flag and open_drawer_flag columns keep their names but hold this text, not
        /// the stored value.
        /// </summary>
        private const string Columns = "pay_way, pay_name, rate, pay_flag, pay_memo, " +
            "CASE WHEN jf_flag = '1' THEN '是' ELSE '否' END AS jf_flag_name, CASE WHEN jk_flag = '1' THEN '是' ELSE '否' END AS jk_flag_name, " +
            "CASE WHEN acc_flag = '1' THEN '不启用' ELSE '启用' END AS acc_flag, CASE WHEN open_drawer_flag = '1' THEN '是' ELSE '否' END AS open_drawer_flag";

        /// <summary>
        /// 某类的账务代码，分页
        /// </summary>
        public PagingBase GetAllCode(string payFlag, PagingBase pageModel)
        {
            return PagingQuery.Fill(pageModel, Columns, "FROM t_bd_payment_info WHERE pay_flag = @flag", "pay_way", new[] { "pay_way", "pay_name", "rate" },
                DBHelper.Param("@flag", payFlag));
        }

        /// <summary>
        /// 某类的一个账务代码
        /// </summary>
        public DataTable Select(string payWay, string payFlag)
        {
            return DBHelper.GetData("SELECT " + Columns + " FROM t_bd_payment_info WHERE pay_way = @pay_way AND pay_flag = @flag",
                DBHelper.Param("@pay_way", payWay), DBHelper.Param("@flag", payFlag));
        }

        public bool Exists(string payWay, string payFlag)
        {
            return Select(payWay, payFlag).Rows.Count > 0;
        }

        /// <summary>
        /// 账务代码的名称（没有时为空串）
        /// </summary>
        public object GetCodeName(string payWay, string payFlag)
        {
            DataTable dt = Select(payWay, payFlag);
            // Returns the pay_name cell as stored, or an empty string when no code matches.
            return dt.Rows.Count > 0 ? dt.Rows[0]["pay_name"] : string.Empty;
        }

        public int Insert(t_bd_payment_info m)
        {
            return DBHelper.ExecuteNonQuery("INSERT INTO t_bd_payment_info (pay_way, pay_name, rate, pay_flag, pay_memo, jf_flag, jk_flag, acc_flag, open_drawer_flag) " +
                "VALUES (@pay_way, @pay_name, @rate, @flag, @memo, @jf, @jk, @acc, @drawer)", Params(m));
        }

        public int Update(t_bd_payment_info m)
        {
            // pay_way and pay_flag only select the row; Update never changes them.
            return DBHelper.ExecuteNonQuery("UPDATE t_bd_payment_info SET pay_name = @pay_name, rate = @rate, pay_memo = @memo, jf_flag = @jf, jk_flag = @jk, acc_flag = @acc, " +
                "open_drawer_flag = @drawer WHERE pay_way = @pay_way AND pay_flag = @flag", Params(m));
        }

        /// <summary>
        /// 删除账务代码；已有付款流水（t_rm_payflow）用此付款方式时不删，返回0
        /// </summary>
        public int Delete(string payWay, string payFlag)
        {
            // The usage check looks at pay_way alone, whatever pay_flag is; 0 is returned both
            // when the code is in use and when nothing was deleted.
            if (Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_payflow WHERE pay_way = @pay_way", DBHelper.Param("@pay_way", payWay))) > 0)
            {
                return 0;
            }
            return DBHelper.ExecuteNonQuery("DELETE FROM t_bd_payment_info WHERE pay_way = @pay_way AND pay_flag = @flag",
                DBHelper.Param("@pay_way", payWay), DBHelper.Param("@flag", payFlag));
        }

        /// <summary>
        /// Builds all nine parameters for Insert and Update; the names must match those used in
        /// both statements.
        /// </summary>
        private static System.Data.SqlClient.SqlParameter[] Params(t_bd_payment_info m)
        {
            return new[] { DBHelper.Param("@pay_way", m.pay_way), DBHelper.Param("@pay_name", m.pay_name), DBHelper.Param("@rate", m.rate), DBHelper.Param("@flag", m.pay_flag),
                DBHelper.Param("@memo", m.pay_memo), DBHelper.Param("@jf", m.jf_flag), DBHelper.Param("@jk", m.jk_flag), DBHelper.Param("@acc", m.acc_flag), DBHelper.Param("@drawer", m.open_drawer_flag) };
        }
    }
}
