/*
 * Clears member points for selected branches and member types. It first writes a deduction row to
 * the point ledger for each affected member, then zeroes acc_num and sets a new end date. InList
 * turns the selection strings into IN-list parameters, and Clone copies them because the same
 * WHERE clause runs in two commands.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员资料（t_rm_vip_info）：后台会员页面用到的部分
    /// </summary>
    public partial class RMVipInfoBll
    {
        /// <summary>
        /// 积分清零：所选机构（branchInfo）、所选等级（cardInfo）的会员积分记一笔扣减后清零，会员有效期改为endDate。
        /// branchInfo、cardInfo为“ALL”（全部）或逗号分隔的带引号编码。成功返回true
        /// </summary>
        public bool Clear(string loginBranchNo, string branchInfo, string cardInfo, string machineName, string operId, DateTime endDate)
        {
            var ps = new List<SqlParameter>();
            // Only members with non-zero points are touched, so the ledger insert and the update
            // see the same rows. Branch parameters are named @b0, @b1 and so on, and type
            // parameters @t0 and so on.
            string where = " WHERE ISNULL(acc_num, 0) <> 0" + InList("branch_no", branchInfo, "@b", ps) + InList("card_type", cardInfo, "@t", ps);
            try
            {
                // This insert must run before the update, because it copies each member's current
                // acc_num into the ledger.
                DBHelper.ExecuteNonQuery("INSERT INTO t_rm_vip_acclist (card_id, card_no, card_type, branch_no, db_flag, acc_num, remain_acc, oper_des, oper_type, oper_id, ope_date, memo) "
                    + "SELECT card_id, card_no, card_type, @login_branch, '-', acc_num, 0, '积分清零', '0', @oper_id, GETDATE(), @machine FROM t_rm_vip_info" + where,
                    Clone(ps).Concat(new[] { DBHelper.Param("@login_branch", loginBranchNo), DBHelper.Param("@oper_id", operId), DBHelper.Param("@machine", machineName) }).ToArray());
                DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_info SET acc_num = 0, vip_end_date = @end_date, modify_date = GETDATE()" + where,
                    Clone(ps).Concat(new[] { DBHelper.Param("@end_date", endDate) }).ToArray());
                return true;
            }
            catch (SqlException)
            {
                // Only SqlException is caught; it becomes false and the cause is not returned.
                return false;
            }
        }

        /// <summary>“ALL”不加条件，否则把带引号的编码表拆成参数：AND column IN (@p0, @p1 ...)</summary>
        private static string InList(string column, string list, string prefix, List<SqlParameter> ps)
        {
            // Null, empty or "ALL" adds no condition.
            if (string.IsNullOrEmpty(list) || list == "ALL")
            {
                return string.Empty;
            }
            var names = new List<string>();
            foreach (string code in list.Split(','))
            {
                string name = prefix + names.Count;
                names.Add(name);
                // Each code is trimmed, its surrounding single quotes are stripped, and doubled
                // quotes are undone. For example, "'01','0''2'" gives @b0 = 01 and @b1 = 0'2.
                ps.Add(DBHelper.Param(name, code.Trim().Trim('\'').Replace("''", "'")));
            }
            return " AND " + column + " IN (" + string.Join(", ", names) + ")";
        }

        private static SqlParameter[] Clone(IEnumerable<SqlParameter> ps)
        {
            // A SqlParameter cannot belong to two commands' parameter collections at once, so each
            // command gets its own copies.
            return ps.Select(p => (SqlParameter)((ICloneable)p).Clone()).ToArray();
        }
    }
}
