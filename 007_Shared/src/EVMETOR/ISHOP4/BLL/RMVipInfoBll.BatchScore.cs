/*
 * Supports batch point rewards for members: a paged search of eligible members, the award itself,
 * and an update of modify_date. The search builds one WHERE clause in which empty strings or null
 * amounts mean no filter. It then appends the login scope from VipScope and a card list from
 * InList, and all three share one parameter list. Awards go through SaveBathScoreEncourageImport,
 * which updates each card's points and writes a ledger row inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员批量积分奖励（VipBatchScoreEncourage）
    /// </summary>
    public partial class RMVipInfoBll
    {
        /// <summary>
        /// 可奖励的会员：登录者范围内（总部全部，区域操作员限其区域；门店按会员分区管理或经营方式），按机构、等级、卡号表（带引号逗号分隔）、
        /// 积分不低于ljNum、消费金额不低于xfNumD、不高于xfNumX过滤，分页
        /// </summary>
        public PagingBase GetBathScoreEncourageByCardIdsVipInfo(PagingBase pageModel, string branchNo, string vipType, string cardIds, string ljNum, string xfNumD, string xfNumX,
            Dictionary<string, string> conds, bool isAreaOper, string cBranchAearNo, string vipManageByArea, string loginBranchNo)
        {
            // Empty branch, type or salesperson values turn their filter off in SQL. The
            // salesperson filter applies only when conds has sale_flag equal to "True"; conds must
            // then also hold sale_id, or the indexer throws.
            var ps = new List<SqlParameter>
            {
                DBHelper.Param("@branch_no", branchNo ?? ""), DBHelper.Param("@vip_type", vipType ?? ""),
                DBHelper.Param("@sale_id", conds.ContainsKey("sale_flag") && conds["sale_flag"] == "True" ? conds["sale_id"] : ""),
                Amount("@lj", ljNum),
                Amount("@xfd", xfNumD),
                Amount("@xfx", xfNumX)
            };
            // Amounts are compared against ISNULL(..., 0), so a member with no points counts as 0.
            // For example, @lj = 100 keeps members whose acc_num is 100 or more. VipScope receives
            // the area prefix only for an area operator logged in at branch 0000; every other
            // login passes an empty area, which does not narrow the results.
            string where = "FROM t_rm_vip_info a LEFT JOIN t_bd_branch_info b ON b.branch_no = a.branch_no LEFT JOIN t_rm_vip_type t ON t.type_id = a.card_type "
                + "WHERE (@branch_no = '' OR a.branch_no = @branch_no) AND (@vip_type = '' OR a.card_type = @vip_type) AND (@sale_id = '' OR a.sale_id = @sale_id) "
                + "AND (@lj IS NULL OR ISNULL(a.acc_num, 0) >= @lj) AND (@xfd IS NULL OR ISNULL(a.consum_count, 0) >= @xfd) AND (@xfx IS NULL OR ISNULL(a.consum_count, 0) <= @xfx) "
                + VipScope(ps, loginBranchNo, vipManageByArea, conds.ContainsKey("currentBranchTradeType") ? conds["currentBranchTradeType"] : "",
                    conds.ContainsKey("isVipOnly") ? conds["isVipOnly"] : "0", isAreaOper && loginBranchNo == "0000" ? cBranchAearNo : "")
                + InList("a.card_id", cardIds, "@c", ps);
            // Null points and spend are shown as 0, the same values the filters above compare
            // against.
            return PagingQuery.Fill(pageModel, "a.card_id, a.card_no, a.vip_name, a.card_type, t.type_name, a.branch_no, b.branch_name, a.mobile, ISNULL(a.acc_num, 0) AS acc_num, "
                + "ISNULL(a.consum_count, 0) AS consum_count, a.vip_start_date, a.vip_end_date", where, "a.card_id",
                new[] { "card_id", "card_no", "vip_name", "card_type", "branch_no", "acc_num", "consum_count" }, ps.ToArray());
        }

        /// <summary>
        /// 登录者可见的会员（a为t_rm_vip_info，b为其机构）：总部全部（区域操作员只看area区域下的）；门店按会员分区管理时看同区域机构的，
        /// 否则按经营方式与是否只用本店会员（isVipOnly）
        /// </summary>
        internal static string VipScope(List<SqlParameter> ps, string loginBranchNo, string vipManageByArea, string tradeType, string isVipOnly, string area)
        {
            // The parameters are added to the caller's list, so the caller must send that same
            // list with the query. The names @login, @area, @by_area, @trade and @vip_only must
            // not already be in the list.
            ps.AddRange(new[] { DBHelper.Param("@login", loginBranchNo ?? ""), DBHelper.Param("@area", area ?? ""), DBHelper.Param("@by_area", vipManageByArea ?? "0"),
                DBHelper.Param("@trade", tradeType ?? ""), DBHelper.Param("@vip_only", isVipOnly ?? "0") });
            // Login 0000 sees every member, though the area prefix still applies. With by_area
            // '1', a member is visible when its branch class starts with the first two characters
            // of the login branch's class. Otherwise, vip_only '0' shows members of branches not
            // flagged isviponly. When trade is '1', members of branches headed by the login branch
            // are also visible. When trade is not '1' and vip_only is not '0', only the login
            // branch's own members are visible, and only if that branch is flagged isviponly.
            return " AND (@area = '' OR b.branch_clsno LIKE @area + '%') AND (@login = '0000' "
                + "OR (@by_area = '1' AND b.branch_clsno LIKE (SELECT LEFT(x.branch_clsno, 2) FROM t_bd_branch_info x WHERE x.branch_no = @login) + '%') "
                + "OR (@by_area <> '1' AND @trade = '1' AND ((@vip_only = '0' AND ISNULL(b.isviponly, '0') = '0') OR a.branch_no IN (SELECT y.branch_no FROM t_bd_branch_info y WHERE y.branch_header = @login OR (y.trade_type = '1' AND y.branch_no = @login)))) "
                + "OR (@by_area <> '1' AND @trade <> '1' AND ((@vip_only = '0' AND ISNULL(b.isviponly, '0') = '0') OR (@vip_only <> '0' AND b.isviponly = '1' AND a.branch_no = @login))))";
        }

        /// <summary>条件金额（空为不限，参数为空值）</summary>
        private static SqlParameter Amount(string name, string value)
        {
            // Null or empty text gives a DBNull parameter, which the SQL treats as no limit. Any
            // other text must parse as a decimal, or Convert.ToDecimal throws before the query
            // runs.
            return new SqlParameter(name, SqlDbType.Decimal) { Value = string.IsNullOrEmpty(value) ? (object)DBNull.Value : Convert.ToDecimal(value) };
        }

        /// <summary>
        /// 所选会员（cardIds逗号分隔）每人奖励pNum积分
        /// </summary>
        public bool SaveBathScoreEncourage(string cardIds, string pNum, string operId, string branchNo, ref string msg)
        {
            // pNum is parsed once, and every selected card gets the same amount. An unparsable
            // pNum throws here instead of returning false.
            decimal acc = Convert.ToDecimal(pNum);
            // Card ids are trimmed, blanks are dropped and duplicates removed before ToDictionary,
            // which would otherwise throw on a repeated key. For example, "A, B,,A" yields A and
            // B.
            return SaveBathScoreEncourageImport(cardIds.Split(',').Select(c => c.Trim()).Where(c => c.Length > 0).Distinct().ToDictionary(c => c, c => acc), operId, branchNo, ref msg);
        }

        /// <summary>
        /// 按卡号奖励各自的积分（导入的卡号与积分）：积分增加并记积分流水（批量积分奖励），在一个事务中；失败时msg为原因
        /// </summary>
        public bool SaveBathScoreEncourageImport(Dictionary<string, decimal> cardAccs, string operId, string branchNo, ref string msg)
        {
            // Only SqlException is caught; any other exception reaches the caller.
            try
            {
                using (var conn = new SqlConnection(DBHelper.ConnectionString))
                {
                    conn.Open();
                    using (SqlTransaction trans = conn.BeginTransaction())
                    {
                        foreach (var card in cardAccs)
                        {
                            // The update runs before the ledger insert, so remain_acc in the
                            // inserted row is the balance after the award. A card id that matches
                            // no member updates nothing and inserts no ledger row.
                            Exec(conn, trans, "UPDATE t_rm_vip_info SET acc_num = ISNULL(acc_num, 0) + @acc WHERE card_id = @card", DBHelper.Param("@acc", card.Value), DBHelper.Param("@card", card.Key));
                            Exec(conn, trans, "INSERT INTO t_rm_vip_acclist (card_id, card_no, card_type, branch_no, db_flag, acc_num, remain_acc, oper_des, oper_type, oper_id, ope_date) "
                                + "SELECT card_id, card_no, card_type, @branch, '+', @acc, acc_num, '批量积分奖励', 'A', @oper, GETDATE() FROM t_rm_vip_info WHERE card_id = @card",
                                DBHelper.Param("@branch", branchNo), DBHelper.Param("@acc", card.Value), DBHelper.Param("@oper", operId), DBHelper.Param("@card", card.Key));
                        }
                        // The commit comes only after every card has been processed. An exception
                        // before it leaves the transaction uncommitted, and disposing it rolls
                        // back all cards.
                        trans.Commit();
                    }
                }
                return true;
            }
            catch (SqlException ex)
            {
                // msg is set only on failure; on success it keeps the caller's value.
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 会员（cardIds逗号分隔）的修改时间改为date，门店按它下载变动的会员；返回改动行数
        /// </summary>
        public int UpdateVipDate(string cardIds, DateTime date)
        {
            var ps = new List<SqlParameter> { DBHelper.Param("@date", date) };
            // InList adds one parameter per id. Null, empty or "ALL" yields no condition, and then
            // 0 is returned without updating any member.
            string inList = InList("card_id", cardIds, "@c", ps);
            return inList.Length == 0 ? 0 : DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_info SET modify_date = @date WHERE 1 = 1" + inList, ps.ToArray());
        }
    }
}
