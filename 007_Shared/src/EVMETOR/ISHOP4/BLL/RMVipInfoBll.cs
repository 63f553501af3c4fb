/*
 * Turns a comma-separated list of service numbers into their names, running one query per number.
 * It also reads a branch's current recharge rules and the special-price items of one rule.
 * GetStoredNames does not fail on unknown numbers: it collects them into errMsg and returns the
 * names it did find, in input order.
 */
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员服务（排队叫号开台）
    /// </summary>
    public partial class RMVipInfoBll
    {
        /// <summary>
        /// 服务名称：items为逗号分隔的服务号，按原顺序返回逗号分隔的服务名称；有服务号不存在时errMsg列出它们
        /// </summary>
        public string GetStoredNames(string items, out string errMsg)
        {
            errMsg = string.Empty;
            var names = new List<string>();
            var missing = new List<string>();
            // A null items is treated as empty, so the result is empty text and errMsg stays
            // empty.
            foreach (string part in (items ?? string.Empty).Split(','))
            {
                // Spaces are trimmed first, then single quotes, so input such as 'S01', 'S02'
                // works. Empty parts, for example from a doubled comma, are skipped.
                string no = part.Trim().Trim('\'');
                if (no.Length == 0) continue;
                object name = DBHelper.ExecuteScalar("SELECT server_name FROM t_rm_vip_storedinfo WHERE server_no = @no", DBHelper.Param("@no", no));
                // null means no row was found and DBNull means the name column is null. Either
                // case counts the number as missing.
                if (name == null || name == System.DBNull.Value)
                {
                    missing.Add(no);
                    continue;
                }
                names.Add(name.ToString().Trim());
            }
            if (missing.Count > 0)
            {
                errMsg = "服务[" + string.Join(",", missing) + "]不存在！";
            }
            // For example, "S1,S9,S2" with S9 unknown returns the names of S1 and S2 joined by a
            // comma, and errMsg lists S9.
            return string.Join(",", names);
        }
    }

    /// <summary>
    /// 会员充值规则（充值特价方案）
    /// </summary>
    public class RMVipSpecSetBll
    {
        /// <summary>门店当前有效的充值规则</summary>
        public DataTable GetDataByBranchNo(string branchNo)
        {
            // A rule with an empty or null branch_no applies to every branch. Only rules whose
            // date range contains the current server time are returned, smallest save_amt first.
            return DBHelper.GetData("SELECT plan_no, plan_name, branch_no, save_amt, give_amt, begin_date, end_date FROM t_rm_vip_spec_set " +
                "WHERE (ISNULL(branch_no, '') = '' OR branch_no = @branch) AND begin_date <= GETDATE() AND end_date >= GETDATE() ORDER BY save_amt",
                DBHelper.Param("@branch", branchNo));
        }

        /// <summary>充值规则的特价商品</summary>
        public DataTable GetVipSaveSetSpec(string planNo)
        {
            return DBHelper.GetData("SELECT plan_no, item_no, spec_price FROM t_rm_vip_spec_set_item WHERE plan_no = @plan ORDER BY item_no", DBHelper.Param("@plan", planNo));
        }
    }
}
