/*
 * Supports card replacement. It finds the old member card by id, card number or mobile within the
 * caller's area and salesperson limits, then moves points and balances to the new card. GetNewCard
 * runs both updates in one transaction through Exec, which binds each command to the shared
 * connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.CalteNo.Application.Core;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员换卡
    /// </summary>
    public partial class RMVipInfoBll
    {
        /// <summary>
        /// 查原卡会员：condition为卡号、卡面号或手机号（type为1时完全相符，否则包含）；
        /// 会员分区管理（vipManageByArea为1）时只取发卡门店属于areaNo区域的；sale_flag为True时只取营业员sale_id的会员
        /// </summary>
        public DataTable GetOldCardVipInfo(int type, Dictionary<string, string> param)
        {
            // Missing keys and null values both read as empty strings, so absent filters are
            // turned off instead of throwing.
            Func<string, string> v = k => param.ContainsKey(k) ? (param[k] ?? string.Empty) : string.Empty;
            // Type 1 needs an exact match on any of the three fields; any other type matches
            // substrings. For example, "138" matches every mobile that contains it.
            string match = type == 1 ? "(v.card_id = @c OR v.card_no = @c OR v.mobile = @c)" : "(v.card_id LIKE '%' + @c + '%' OR v.card_no LIKE '%' + @c + '%' OR v.mobile LIKE '%' + @c + '%')";
            // now_acc_num is acc_num minus dec_num, with nulls as 0. Area filtering applies only
            // when vipManageByArea is "1" and areaNo is non-empty, and it needs an exact
            // branch_clsno match. The salesperson filter needs sale_flag equal to "True" and a
            // non-empty sale_id.
            return DBHelper.GetData("SELECT v.card_id, v.card_no, v.vip_name, v.social_id, v.mobile, v.residual_amt, v.card_status, v.card_type, v.save_amt, v.oper_date, " +
                "ISNULL(v.acc_num, 0) - ISNULL(v.dec_num, 0) AS now_acc_num, v.acc_num, v.dec_num FROM t_rm_vip_info v LEFT JOIN t_bd_branch_info b ON b.branch_no = v.branch_no WHERE " + match +
                " AND (@byArea = 0 OR @area = '' OR b.branch_clsno = @area) AND (@bySale = 0 OR v.saleman_id = @sale) ORDER BY v.card_id",
                DBHelper.Param("@c", v("condition")), DBHelper.Param("@byArea", v("vipManageByArea") == "1" ? 1 : 0), DBHelper.Param("@area", v("areaNo")),
                DBHelper.Param("@bySale", v("sale_flag") == bool.TrueString && v("sale_id") != string.Empty ? 1 : 0), DBHelper.Param("@sale", v("sale_id")));
        }

        /// <summary>
        /// 换卡：新卡记新的储值余额（newCard.residual_amt，已加密）并接过原卡的现有积分（acc_num-dec_num）；原卡余额改为oldCard.memo（已加密）、积分清零、状态为换卡
        /// </summary>
        public bool GetNewCard(t_rm_vip_info oldCard, t_rm_vip_info newCard, ref string errorMsg)
        {
            try
            {
                using (var conn = new SqlConnection(DBHelper.ConnectionString))
                {
                    conn.Open();
                    using (SqlTransaction trans = conn.BeginTransaction())
                    {
                        // The new card keeps its own points and adds the old card's now_acc_num,
                        // so 10 plus 50 gives 60. Its balance is replaced, not added to, by the
                        // already encrypted newCard.residual_amt.
                        Exec(conn, trans, "UPDATE t_rm_vip_info SET residual_amt = @res, acc_num = ISNULL(acc_num, 0) + @now WHERE card_id = @card",
                            DBHelper.Param("@res", newCard.residual_amt), DBHelper.Param("@now", oldCard.now_acc_num), DBHelper.Param("@card", newCard.card_id));
                        // The old card's balance comes from oldCard.memo, which the caller must
                        // fill with the encrypted remaining amount. Points and deductions are
                        // zeroed, and the status becomes the replacement value of CardStatus.
                        Exec(conn, trans, "UPDATE t_rm_vip_info SET residual_amt = @res, acc_num = 0, dec_num = 0, card_status = @status, oper_id = @oper, branch_no = @branch, oper_date = GETDATE() WHERE card_id = @card",
                            DBHelper.Param("@res", oldCard.memo), DBHelper.Param("@status", ((int)CardStatus.换卡).ToString()), DBHelper.Param("@oper", oldCard.oper_id),
                            DBHelper.Param("@branch", oldCard.branch_no), DBHelper.Param("@card", oldCard.card_id));
                        // Either both cards change or neither does. An exception before the commit
                        // leaves the transaction uncommitted, and it rolls back on dispose.
                        trans.Commit();
                    }
                }
                return true;
            }
            catch (SqlException ex)
            {
                // Only SqlException becomes false with errorMsg set; other exceptions reach the
                // caller.
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Each command must carry the transaction, because SqlClient rejects a command on a
        /// connection that has a pending local transaction it is not part of.
        /// </summary>
        private static void Exec(SqlConnection conn, SqlTransaction trans, string sql, params SqlParameter[] ps)
        {
            using (var cmd = new SqlCommand(sql, conn, trans))
            {
                cmd.Parameters.AddRange(ps);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
