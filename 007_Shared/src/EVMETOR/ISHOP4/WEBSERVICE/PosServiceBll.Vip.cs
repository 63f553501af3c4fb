/*
 * Handles a POS terminal's member work: looking up member cards, paying from stored value or from
 * a member account, the cashier's daily close, and registering or editing member details. Most
 * card lookups go through FindVip. FindVip builds one parameterized query from a shared column
 * list, adds filters for status, member type and store, and passes the result through
 * ShowResidual. The two payment methods run their balance check and write inside InTransaction, so
 * a failed check leaves nothing written. The daily-close methods read the payment and sale flow
 * tables for a cashier and time window, and record closed periods in t_rm_account_record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application.Core;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS的会员业务：会员查询、储值支付、会员资料上传、收银员日结
    /// </summary>
    public partial class PosServiceBll
    {
        /// <summary>
        /// Shared column list for member queries. FindVip and the fuzzy branch of GetListVipCard
        /// both use it, so any column added here appears in both result sets and must exist in one
        /// of the two joined tables.
        /// </summary>
        private const string VipColumns = "v.card_id, v.card_no, v.card_type, v.card_status, v.branch_no, v.vip_name, v.mobile, v.social_id, v.birthday, " +
            "v.acc_num, v.dec_num, v.residual_amt, v.consum_count, v.vip_start_date, v.vip_end_date, v.father_card, t.type_name, t.discount";

        /// <summary>
        /// 会员卡查询条件：按卡号、卡面号或手机号精确查找；vipFlag为1时只取正常卡；vipAccDctType不为空时只取此会员类型；
        /// 按区域管理时只取本门店的卡（ignoreArea为true时不限门店）
        /// </summary>
        private static DataTable FindVip(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo, bool ignoreArea)
        {
            // The single @card value is tested against the card id, the printed card number and
            // the mobile number. One input can therefore match more than one member, and each
            // match becomes a row.
            var ps = new List<SqlParameter> { P("@card", cardId) };
            string sql = "SELECT " + VipColumns + " FROM t_rm_vip_info v LEFT JOIN t_rm_vip_type t ON t.type_id = v.card_type " +
                         "WHERE (v.card_id = @card OR v.card_no = @card OR v.mobile = @card)";
            // Only vipFlag 1 narrows the status. Any other value, such as the 0 that
            // GetSingleVipCardOther passes, returns cards in every status.
            if (vipFlag == 1)
            {
                // A NULL status counts as normal, the same as '0'.
                sql += " AND ISNULL(v.card_status, '0') = '0'";
            }
            if (!string.IsNullOrEmpty(vipAccDctType))
            {
                sql += " AND v.card_type = @type";
                ps.Add(P("@type", vipAccDctType));
            }
            // The store filter applies only when the chain manages members by area and the caller
            // has not asked to ignore area. Callers whose cardNo flag is true skip it.
            if (isManageByArea && !ignoreArea)
            {
                sql += " AND v.branch_no = @branch";
                ps.Add(P("@branch", branchNo));
            }
            // Every lookup through this method returns the table as ShowResidual hands it back,
            // not the raw query result.
            return ShowResidual(Query(sql, ps.ToArray()));
        }

        /// <summary>会员卡信息（含会员类型）</summary>
        public DataTable GetSingleAllVipCard(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branch_no)
        {
            return FindVip(cardId, isManageByArea, vipFlag, vipAccDctType, branch_no, false);
        }

        /// <summary>会员卡信息，附卡上有效的计次服务数</summary>
        public DataTable GetSingleAllVipCardJC(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branch_no)
        {
            DataTable dt = FindVip(cardId, isManageByArea, vipFlag, vipAccDctType, branch_no, false);
            // The column is added after the query, so every row has it before the loop fills it
            // in.
            dt.Columns.Add("stored_count", typeof(int));
            foreach (DataRow row in dt.Rows)
            {
                // One extra count query runs per matched card. A stored service counts when it has
                // no expiry date or its expiry is not yet past.
                row["stored_count"] = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_stored WHERE card_id = @card AND (valid_date IS NULL OR valid_date >= GETDATE())",
                    P("@card", row["card_id"])));
            }
            return dt;
        }

        /// <summary>会员卡信息；cardNo为true时不判断区域</summary>
        public DataTable GetSingleAllVipCardOther(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branch_no, bool cardNo)
        {
            return FindVip(cardId, isManageByArea, vipFlag, vipAccDctType, branch_no, cardNo);
        }

        /// <summary>会员卡信息（不分会员标识）；cardNo为true时不判断区域</summary>
        public DataTable GetSingleVipCardOther(string cardId, bool isManageByArea, string vipAccDctType, string branchNo, bool cardNo)
        {
            return FindVip(cardId, isManageByArea, 0, vipAccDctType, branchNo, cardNo);
        }

        /// <summary>会员卡信息（只取正常卡）；cardNo为true时不判断区域</summary>
        public DataTable GetSingleVipCardOtherAlone(string cardId, bool isManageByArea, string vipAccDctType, string branchNo, bool cardNo)
        {
            return FindVip(cardId, isManageByArea, 1, vipAccDctType, branchNo, cardNo);
        }

        /// <summary>
        /// 会员列表：IsLike时按likeRange（1姓名 2生日 3电话 4卡号）模糊查询，否则按卡号精确查询
        /// </summary>
        public DataTable GetListVipCard(string cardNo, int vipFlag, string vipAccDctType, string branchNo, bool IsLike, string likeRange)
        {
            // In exact mode, area management is forced off and ignoreArea is true, so no store
            // filter applies whatever branchNo holds.
            if (!IsLike)
            {
                return FindVip(cardNo, false, vipFlag, vipAccDctType, branchNo, true);
            }
            string column;
            // Any likeRange other than "1", "2" or "3", including null, falls back to the card
            // number.
            switch (likeRange)
            {
                case "1": column = "v.vip_name"; break;
                // Style 120 formats the birthday as yyyy-mm-dd text, so a partial pattern such as
                // "-05-" matches by month.
                case "2": column = "CONVERT(varchar(10), v.birthday, 120)"; break;
                case "3": column = "v.mobile"; break;
                default: column = "v.card_no"; break;
            }
            // The search text is wrapped in % on both sides, so it matches anywhere in the chosen
            // column. An empty cardNo becomes "%%" and matches every row where that column is not
            // NULL.
            var ps = new List<SqlParameter> { P("@like", "%" + cardNo + "%") };
            string sql = "SELECT " + VipColumns + " FROM t_rm_vip_info v LEFT JOIN t_rm_vip_type t ON t.type_id = v.card_type WHERE " + column + " LIKE @like";
            if (vipFlag == 1)
            {
                sql += " AND ISNULL(v.card_status, '0') = '0'";
            }
            if (!string.IsNullOrEmpty(vipAccDctType))
            {
                sql += " AND v.card_type = @type";
                ps.Add(P("@type", vipAccDctType));
            }
            // The fuzzy branch applies no store filter, even when members are managed by area.
            return ShowResidual(Query(sql + " ORDER BY v.card_id", ps.ToArray()));
        }

        /// <summary>
        /// 输入的卡是否外区会员卡：按区域管理时，卡存在而开卡门店不是本门店
        /// </summary>
        public bool IsOtherAreaVip(string cardId, bool isManageByArea, string branchNo, bool isExact, bool isVague)
        {
            // Without area management no card counts as belonging to another area, so the method
            // returns false and no query runs.
            if (!isManageByArea)
            {
                return false;
            }
            // The LIKE form is used only when vague matching is asked for and exact matching is
            // not. If both flags are true, the exact form wins.
            string where = isVague && !isExact ? "(card_id LIKE @like OR card_no LIKE @like OR mobile LIKE @like)" : "(card_id = @card OR card_no = @card OR mobile = @card)";
            // Both @card and @like are always sent, whichever form was chosen. A card whose branch
            // is NULL is compared as '' and so counts as another store's card unless branchNo is
            // also empty.
            object n = Scalar("SELECT COUNT(*) FROM t_rm_vip_info WHERE " + where + " AND ISNULL(branch_no, '') <> @branch",
                P("@card", cardId), P("@like", "%" + cardId + "%"), P("@branch", branchNo));
            return Convert.ToInt32(n) > 0;
        }

        /// <summary>
        /// 会员卡储值支付：校验卡号与卡面号，按dtTendVipInfo（pay_amt）扣减储值余额并记账
        /// </summary>
        public Result<bool> SVPPay(string branchNo, string flowNo, string cashierNo, string saleMan, string cardId, string cardNo, DataTable dtTendVipInfo)
        {
            var result = new Result<bool>();
            decimal amt = 0m;
            // The amount is the sum of pay_amt over all rows. If the table is null or lacks that
            // column, the amount stays 0 and ChangeBalance is still called with zero.
            if (dtTendVipInfo != null && dtTendVipInfo.Columns.Contains("pay_amt"))
            {
                foreach (DataRow row in dtTendVipInfo.Rows) amt += Dec(row["pay_amt"]);
            }
            InTransaction((conn, trans) =>
            {
                // The amount is negated, so a payment of 25 is passed as -25. A negative return
                // from ChangeBalance is treated as a missing card or too little balance.
                if (ChangeBalance(conn, trans, cardId, cardNo, -amt, flowNo, "P", "POS储值支付", branchNo, cashierNo, saleMan) < 0)
                {
                    result.Message = "会员卡[" + cardId + "]不存在或储值余额不足！";
                    return;
                }
                // Success and Data are set only on this path. On failure the result keeps its
                // default values and carries the message.
                result.Success = result.Data = true;
            });
            return result;
        }

        /// <summary>
        /// 其他储值支付：按支付方式（账户）记入会员账户流水并扣减账户余额
        /// </summary>
        public bool InTendVipPayFlow(string branchNo, string cashierNO, string shiftNumber, string flowNO, string cardId, string cardNo, string payWay, decimal payAmt, string checkdata)
        {
            bool ok = false;
            InTransaction((conn, trans) =>
            {
                // The balance is read only when both card_id and card_no match the same row. A
                // mismatched pair returns null, and no payment happens.
                object remain = Scalar(conn, trans, "SELECT acc_num FROM t_rm_vip_info WHERE card_id = @card AND card_no = @no", P("@card", cardId), P("@no", cardNo));
                // If the card is not found or the balance is short, the method returns before any
                // write, so ok stays false. A balance of 20 against a payAmt of 30 stops here.
                if (remain == null || Dec(remain) < payAmt) return;
                // The balance is reduced by card_id alone, which is safe only because the pair was
                // checked in the step above.
                Exec(conn, trans, "UPDATE t_rm_vip_info SET acc_num = acc_num - @amt WHERE card_id = @card", P("@amt", payAmt), P("@card", cardId));
                // remain_acc is the balance after payment, taken from the value read earlier: a
                // balance of 100 and a payAmt of 30 give 70. card_type holds the payment way, and
                // memo holds checkdata.
                Exec(conn, trans, "INSERT INTO t_rm_vip_acclist (card_id, card_no, card_type, branch_no, db_flag, acc_num, remain_acc, oper_des, oper_type, oper_id, ope_date, memo, flow_no) " +
                    "VALUES (@card, @no, @way, @branch, '-', @amt, @remain, @des, 'P', @oper, GETDATE(), @memo, @flow)",
                    P("@card", cardId), P("@no", cardNo), P("@way", payWay), P("@branch", branchNo), P("@amt", payAmt), P("@remain", Dec(remain) - payAmt),
                    P("@des", "班次" + shiftNumber), P("@oper", cashierNO), P("@memo", checkdata), P("@flow", flowNO));
                ok = true;
            });
            return ok;
        }

        #region 日结

        /// <summary>
        /// 收银员一日结账：时段内按付款方式汇总的收款（表PayCash）与销售合计（表SaleSum）
        /// </summary>
        public DataSet GetPayCash(string branchNo, string cashierId, DateTime dtFrom, DateTime dtTo)
        {
            var ds = new DataSet();
            // Payments are grouped by payment way for one cashier at one store. Both ends of the
            // window are inclusive.
            DataTable pay = Query("SELECT pay_way, SUM(pay_amount) AS pay_amount, COUNT(*) AS pay_count FROM t_rm_payflow " +
                "WHERE branch_no = @branch AND oper_id = @cashier AND oper_date >= @from AND oper_date <= @to GROUP BY pay_way ORDER BY pay_way",
                P("@branch", branchNo), P("@cashier", cashierId), P("@from", dtFrom), P("@to", dtTo));
            pay.TableName = "PayCash";
            // With no sales in the window, ISNULL makes sale_money 0, and the count is 0.
            DataTable sale = Query("SELECT COUNT(DISTINCT flow_no) AS flow_count, ISNULL(SUM(sale_money), 0) AS sale_money FROM t_rm_saleflow " +
                "WHERE branch_no = @branch AND oper_id = @cashier AND oper_date >= @from AND oper_date <= @to",
                P("@branch", branchNo), P("@cashier", cashierId), P("@from", dtFrom), P("@to", dtTo));
            sale.TableName = "SaleSum";
            ds.Tables.Add(pay);
            ds.Tables.Add(sale);
            return ds;
        }

        /// <summary>收银员在终端上的结账记录</summary>
        public DataTable GetAccountHistoryList(string branchNo, string cashierId, string posId)
        {
            return Query("SELECT branch_no, cashier_id, pos_id, start_time, end_time, sum_amt, oper_date FROM t_rm_account_record " +
                "WHERE branch_no = @branch AND cashier_id = @cashier AND pos_id = @pos ORDER BY end_time DESC",
                P("@branch", branchNo), P("@cashier", cashierId), P("@pos", posId));
        }

        /// <summary>某段时间的结账记录（Account）及其收款汇总（Pay）</summary>
        public DataSet GetAccountHistoryDetail(string branchNo, string cashierId, DateTime? startTime, DateTime? endTime)
        {
            // A missing start defaults to midnight today, and a missing end defaults to the
            // current time.
            DateTime from = startTime ?? DateTime.Today;
            DateTime to = endTime ?? DateTime.Now;
            var ds = new DataSet();
            // Only records that fall wholly inside the window are returned. A record that starts
            // before from or ends after to is left out.
            DataTable acc = Query("SELECT branch_no, cashier_id, pos_id, start_time, end_time, sum_amt FROM t_rm_account_record " +
                "WHERE branch_no = @branch AND cashier_id = @cashier AND start_time >= @from AND end_time <= @to ORDER BY start_time",
                P("@branch", branchNo), P("@cashier", cashierId), P("@from", from), P("@to", to));
            acc.TableName = "Account";
            ds.Tables.Add(acc);
            DataSet pay = GetPayCash(branchNo, cashierId, from, to);
            DataTable payTable = pay.Tables["PayCash"];
            // A DataTable can belong to only one DataSet. It must be removed from GetPayCash's set
            // before it is added here, or the Add would throw.
            pay.Tables.Remove(payTable);
            payTable.TableName = "Pay";
            ds.Tables.Add(payTable);
            return ds;
        }

        /// <summary>收银员在终端上最后一次结账的结束时间，没有时为最小日期</summary>
        public DateTime GetBossAsissAccountLastTime(string branchNo, string cashierId, string posId)
        {
            object o = Scalar("SELECT MAX(end_time) FROM t_rm_account_record WHERE branch_no = @branch AND cashier_id = @cashier AND pos_id = @pos",
                P("@branch", branchNo), P("@cashier", cashierId), P("@pos", posId));
            // MAX over no rows gives NULL, which arrives as DBNull, so a cashier who has never
            // closed on this terminal gets DateTime.MinValue.
            return o == null || o == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(o);
        }

        /// <summary>插入日结记录；同一时段已结过时失败</summary>
        public bool InsertAccountRecord(string branchNo, string cashierId, string posId, DateTime dtStart, DateTime dtEnd, decimal sumAmt, out string errMsg)
        {
            errMsg = string.Empty;
            try
            {
                if (dtEnd < dtStart)
                {
                    errMsg = "结账结束时间不能早于开始时间！";
                    return false;
                }
                // The overlap test counts an existing record when it starts before the new end and
                // ends after the new start. With an existing 08:00–12:00, a new 12:00–18:00 is
                // accepted, because the periods only touch; a new 11:00–13:00 is rejected.
                int n = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_account_record WHERE branch_no = @branch AND cashier_id = @cashier AND pos_id = @pos AND start_time < @end AND end_time > @start",
                    P("@branch", branchNo), P("@cashier", cashierId), P("@pos", posId), P("@start", dtStart), P("@end", dtEnd)));
                if (n > 0)
                {
                    errMsg = "该时段已结账！";
                    return false;
                }
                Exec("INSERT INTO t_rm_account_record (branch_no, cashier_id, pos_id, start_time, end_time, sum_amt, oper_date) VALUES (@branch, @cashier, @pos, @start, @end, @amt, GETDATE())",
                    P("@branch", branchNo), P("@cashier", cashierId), P("@pos", posId), P("@start", dtStart), P("@end", dtEnd), P("@amt", sumAmt));
                return true;
            }
            catch (Exception ex)
            {
                // Any database error is returned as text and reported as false, not thrown.
                errMsg = ex.Message;
                return false;
            }
        }

        #endregion

        #region 会员资料

        /// <summary>会员默认积分比例：会员类型的积分比例，卡不存在时为0</summary>
        public decimal GetVipPVpoint(string strFlowNo, string strStoreNo, string strCardNo)
        {
            // The card is matched by id or printed number. The flow and store arguments take no
            // part in the query.
            return Dec(Scalar("SELECT t.point_rate FROM t_rm_vip_info v JOIN t_rm_vip_type t ON t.type_id = v.card_type WHERE v.card_id = @card OR v.card_no = @card",
                P("@card", strCardNo)));
        }

        /// <summary>多商家模式：会员的开卡门店</summary>
        public string VipBranch(string card_id)
        {
            return Str(Scalar("SELECT branch_no FROM t_rm_vip_info WHERE card_id = @card", P("@card", card_id)));
        }

        /// <summary>会员卡号是否已存在</summary>
        public bool CheckVipCardId(string cardId)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_info WHERE card_id = @card", P("@card", cardId))) > 0;
        }

        /// <summary>其它会员是否已用此手机号</summary>
        public bool ExistsMobileSame(string cardId, string mobile)
        {
            // The card's own id is excluded, so saving a member with an unchanged mobile number
            // does not report a clash.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_info WHERE mobile = @mobile AND card_id <> @card", P("@mobile", mobile), P("@card", cardId))) > 0;
        }

        /// <summary>其它会员是否已用此证件号</summary>
        public bool ExistsSocialSame(string cardId, string socialId)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_info WHERE social_id = @social AND card_id <> @card", P("@social", socialId), P("@card", cardId))) > 0;
        }

        /// <summary>POS新增会员，返回影响行数</summary>
        public int SendVipInfo(t_rm_vip_info mod)
        {
            // A new card starts in status '0' with zero in both acc_num and dec_num. residual_amt
            // is written as the output of AmtDeEncrypt.Encrypt for zero, not as a plain number.
            return Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, vip_name, mobile, social_id, birthday, father_card, oper_id, oper_date, vip_start_date, vip_end_date, acc_num, dec_num, residual_amt) " +
                "VALUES (@card, @no, @type, '0', @branch, @name, @mobile, @social, @birthday, @father, @oper, GETDATE(), @start, @end, 0, 0, @res)",
                P("@card", mod.card_id), P("@no", mod.card_no), P("@type", mod.card_type), P("@branch", mod.branch_no), P("@name", mod.vip_name),
                P("@mobile", mod.mobile), P("@social", mod.social_id), P("@birthday", mod.birthday), P("@father", mod.father_card), P("@oper", mod.oper_id),
                P("@start", mod.vip_start_date), P("@end", mod.vip_end_date), P("@res", AmtDeEncrypt.Encrypt(0)));
        }

        /// <summary>新会员按会员类型的开卡赠送积分</summary>
        public void ExeNewVipGiveScore(string cardId)
        {
            // The type's new_give_score is added to the current points, with NULL on either side
            // treated as 0. The update adds again each time it runs, so calling it twice gives the
            // bonus twice.
            Exec("UPDATE t_rm_vip_info SET acc_num = ISNULL(acc_num, 0) + ISNULL((SELECT t.new_give_score FROM t_rm_vip_type t WHERE t.type_id = t_rm_vip_info.card_type), 0) WHERE card_id = @card",
                P("@card", cardId));
        }

        /// <summary>按卡面号取会员资料</summary>
        public DataTable GetVipInfoByCardNo(string cardNo)
        {
            return Query("SELECT card_id, card_no, vip_name, mobile, social_id, branch_no FROM t_rm_vip_info WHERE card_no = @no", P("@no", cardNo));
        }

        /// <summary>POS修改会员资料，返回影响行数</summary>
        public int UpdateSendVipInfo2(t_rm_vip_info mod)
        {
            // Only the personal fields change. Card type, status, store and balances are left as
            // they are.
            return Exec("UPDATE t_rm_vip_info SET vip_name = @name, mobile = @mobile, social_id = @social, birthday = @birthday, father_card = @father WHERE card_id = @card",
                P("@name", mod.vip_name), P("@mobile", mod.mobile), P("@social", mod.social_id), P("@birthday", mod.birthday), P("@father", mod.father_card), P("@card", mod.card_id));
        }

        /// <summary>母婴会员的特殊资料是否已有</summary>
        public bool ExistsMombabySpecInfo(string cardId)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_info_spec_mombaby WHERE card_id = @card", P("@card", cardId))) > 0;
        }

        /// <summary>新增母婴会员的特殊资料</summary>
        public bool InsertMombabySpecInfo(t_rm_vip_info_spec_mombaby spec, ref string err)
        {
            try
            {
                // The method returns true only when a row was inserted. An error such as a
                // duplicate key goes to the catch below.
                return Exec("INSERT INTO t_rm_vip_info_spec_mombaby (card_id, baby_name, baby_sex, baby_birthday, due_date, memo) VALUES (@card, @name, @sex, @birthday, @due, @memo)",
                    P("@card", spec.CardId), P("@name", spec.BabyName), P("@sex", spec.BabySex), P("@birthday", spec.BabyBirthday), P("@due", spec.DueDate), P("@memo", spec.Memo)) > 0;
            }
            catch (Exception ex)
            {
                // Errors are passed back through err instead of being thrown, and the method
                // returns false.
                err = ex.Message;
                return false;
            }
        }

        /// <summary>修改母婴会员的特殊资料</summary>
        public bool UpdateMombabySpecInfo(t_rm_vip_info_spec_mombaby spec, ref string err)
        {
            try
            {
                return Exec("UPDATE t_rm_vip_info_spec_mombaby SET baby_name = @name, baby_sex = @sex, baby_birthday = @birthday, due_date = @due, memo = @memo WHERE card_id = @card",
                    P("@card", spec.CardId), P("@name", spec.BabyName), P("@sex", spec.BabySex), P("@birthday", spec.BabyBirthday), P("@due", spec.DueDate), P("@memo", spec.Memo)) > 0;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }

        #endregion
    }
}
