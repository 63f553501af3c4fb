/*
 * Looks up members and their cards, and grants bonus points. The existence check and entity lookup
 * go through the shared repository. GetSingleVipCard builds a SQL string, runs it through
 * DBHelper, then rewrites the first row: it decrypts the stored balance and may lower the discount
 * using the points tier table. SendVipAcc checks the request against the repository, then runs one
 * parameterised batch that writes a points log row and raises the card's point total.
 */
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Domain.Vip.Command;
using JalviNo.CalteNo.Domain.Vip.Contract;
using JalviNo.CalteNo.Entity;
using JalviNo.CalteNo.Infrastructure.Repositories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Text;

namespace JalviNo.CalteNo.Domain.Vip.Implement
{
    /// <summary>
    /// 功 能： 【会员】【会员资料】的服务实现
    /// </summary>
    public class VipService : IVipService
    {
        /// <summary>
        /// Shared by IsExisits, GetSingleEntity and SendVipAcc; GetSingleVipCard does not use it
        /// and queries through DBHelper instead.
        /// </summary>
        private EvmetorRepository _evmetorRepository = new EvmetorRepository();

        public bool IsExisits(string vipId)
        {
            // Find looks the record up by its key, so the result is true only when a record with
            // exactly this id exists.
            return _evmetorRepository.t_rm_vip_info.Find(vipId) != null ? true : false;
        }

        public t_rm_vip_info GetSingleEntity(string vipId)
        {
            return _evmetorRepository.t_rm_vip_info.Find(vipId);
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil; null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the active card (status not 2 or 3) with its type settings, or an empty table or
        /// null when nothing matches; only row 0 is post-processed.
        /// </summary>
        public DataTable GetSingleVipCard(string cardId, bool isManageByArea, int vipFlag, string vipAccDctType, string branchNo, string isVipOnly, bool ExistsAreaVipType)
        {
            StringBuilder jobj = new StringBuilder();
            jobj.AppendFormat("select b.type_name, b.sale_way, b.price_type, b.saving_flag, b.discount,a.card_id,a.card_no,a.card_type,a.use_num,a.consum_count,a.acc_num,a.dec_num,ISNULL(a.acc_num,0) - ISNULL(a.dec_num,0) as now_acc_num,");
            jobj.AppendFormat("a.use_num,a.social_id,a.vip_name,a.card_status,a.bth_flag,a.birthday,a.vip_end_date,a.vip_tel,a.company,a.memo,a.residual_amt,a.pass as card_pass,a.mobile,a.favor,b.acc_flag,");
            jobj.AppendFormat("a.homeplace,a.reg_place,a.live_place,a.GWQAmt, ");
            jobj.AppendFormat("b.saving_flag,a.sav_start_date, a.sav_end_date,b.item_flag,a.sale_id,a.saleman_id,");
            jobj.AppendFormat("a.vip_add,a.vip_creditamt,a.referrer_id,a.oper_date ");
            // The comma join to t_rm_vip_type is made in the WHERE clause through b.type_id =
            // a.card_type, while the branch join is a left join, so c columns can be NULL.
            jobj.AppendFormat(" from t_rm_vip_info a WITH(NOLOCK) left join t_bd_branch_info c on a.branch_no = c.branch_no,t_rm_vip_type b ");
            jobj.AppendFormat(" where b.type_id = a.card_type  and a.card_status not in ('2','3') and (a.card_id='{0}') ", EscapeSql(cardId));

            if (isManageByArea)//区域会员管理方式
            {
                if (ExistsAreaVipType)//存在区域会员类型判断
                {
                    // The member type's branch class must equal the first two characters of the
                    // requesting branch's class number.
                    jobj.AppendFormat(" AND (b.branch_clsno IN (SELECT left(branch_clsno,2) FROM t_bd_branch_info WHERE branch_no='{0}'))", EscapeSql(branchNo));
                }
                else
                    jobj.Append(" AND (b.branch_clsno = 'ALL')");
            }
            else if (branchNo != "0000")//不需要做区域管理,但不是administrator
            {
                // Branch "0000" skips this block entirely; for other branches "0" excludes cards
                // from vip-only branches, and any other value keeps only vip-only cards issued at
                // this same branch.
                if (isVipOnly == "0")
                    jobj.Append(" and c.isviponly<>'1' ");
                else jobj.Append(" and c.isviponly='1' and a.branch_no='" + EscapeSql(branchNo) + "' ");
            }

            // 1 requires a current membership period and point accumulation on the type, 2
            // requires stored value and a current saving period, 3 requires the item flag; any
            // other value adds no filter.
            switch (vipFlag)
            {
                case 1:
                    jobj.AppendFormat(" and a.vip_start_date <= getdate() and a.vip_end_date >=dbo.fn_get_time(getdate(),0) and b.acc_flag='1' "); break;
                case 2:
                    jobj.AppendFormat(" and b.saving_flag='1' and a.sav_start_date <= getdate() and a.sav_end_date >=dbo.fn_get_time(getdate(),0) "); break;
                case 3:
                    jobj.AppendFormat(" and b.item_flag='1' "); break;
                default: break;
            }
            DataTable dt = EVMETOR.ISHOP4.DAL.DBHelper.GetData(jobj.ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
                //还原会员金额
                if (object.Equals(dt.Rows[0]["residual_amt"], null) || object.Equals(dt.Rows[0]["residual_amt"], System.DBNull.Value) || string.IsNullOrEmpty(dt.Rows[0]["residual_amt"].ToString()))
                {
                    // A missing balance is reported as "0.00" instead of being decrypted.
                    dt.Rows[0]["residual_amt"] = "0.00";
                }
                else
                {
                    // The stored balance is encrypted and scaled by 10000, e.g. a decrypted
                    // 1234500 becomes "123.45".
                    decimal amount = Convert.ToDecimal(SIConverter.Decrypt(dt.Rows[0]["residual_amt"].ToString()));
                    dt.Rows[0]["residual_amt"] = (amount / 10000).ToString("0.00");
                }
            }

            //用会员卡级别的累积积分替代会员类型的原始累积折扣
            if (dt != null && dt.Rows.Count > 0 && vipAccDctType != "")
            {
                StringBuilder strSQL = new StringBuilder();
                // Picks the single highest tier whose threshold does not exceed the member's
                // points; the descending order plus top 1 makes that choice.
                strSQL.AppendFormat("select top 1 vip_type,acc_num,acc_disc from t_rm_vip_discount where vip_type='{0}' ", dt.Rows[0]["card_type"].ToString());
                // "0" measures points as accumulated minus deducted (now_acc_num), any other
                // non-empty value uses the accumulated total; an empty points value counts as 0.
                if (vipAccDctType.Equals("0"))
                {
                    strSQL.AppendFormat(" and acc_num <= {0} ", string.IsNullOrEmpty(dt.Rows[0]["now_acc_num"].ToString()) ? "0" : dt.Rows[0]["now_acc_num"].ToString());
                }
                else
                {
                    strSQL.AppendFormat(" and acc_num <= {0} ", string.IsNullOrEmpty(dt.Rows[0]["acc_num"].ToString()) ? "0" : dt.Rows[0]["acc_num"].ToString());
                }
                strSQL.Append(" order by acc_num desc ");
                DataTable vipDiscount = EVMETOR.ISHOP4.DAL.DBHelper.GetData(strSQL.ToString());
                if (vipDiscount != null && vipDiscount.Rows.Count > 0)
                {
                    decimal acc_disc = Convert.ToDecimal(vipDiscount.Rows[0]["acc_disc"].ToString());
                    // The tier only ever lowers the discount: with type discount 0.95, tiers
                    // 0→0.98 and 500→0.90, and 620 points, the 500 tier gives 0.90, which replaces
                    // 0.95.
                    if (acc_disc < Convert.ToDecimal(dt.Rows[0]["discount"].ToString()))
                    {
                        dt.Rows[0]["discount"] = acc_disc;
                    }
                }
            }
            return dt;
        }

        public ExecuteResult SendVipAcc(VipSendAccCommand t)
        {
            ExecuteResult result;
            try
            {
                // Zero or negative grants are rejected before touching the database.
                if (t.SendAcc <= 0)
                {
                    result = ExecuteResult.Excute(false, "会员不满足赠送积分或者赠送积分为零");
                    return result;
                }

                // The card must exist and its type must have acc_flag "1"; this failure returns
                // the same message as the zero check.
                if (!_evmetorRepository.t_rm_vip_info.Join(_evmetorRepository.t_rm_vip_type, v => v.card_type, ty => ty.type_id, (v, ty) => new { v, ty }).Where(e => e.v.card_id == t.CardId && e.ty.acc_flag == "1").Select(e => 1).Any())
                {
                    result = ExecuteResult.Excute(false, "会员不满足赠送积分或者赠送积分为零");
                    return result;
                }

                Logger.Debug("赠送积分开始");
                StringBuilder sql = new StringBuilder();
                List<SqlParameter> pList = new List<SqlParameter>();

                sql.Append(@"
insert into t_rm_vip_acclist (card_id, card_no, card_type, branch_no,db_flag, acc_num, remain_acc, oper_des,oper_type, oper_id, ope_date,memo,flow_no)
select card_id, card_no, card_type,@branch_no,1, @send_acc,
acc_num+@send_acc-dec_num,'积分奖励','2',@oper_id, @oper_date,@memo,@flow_no 
from t_rm_vip_info 
where card_id = @card_id
");
                // The insert runs before this update, so remain_acc is computed from the old
                // acc_num plus the grant, matching the balance this update produces.
                sql.AppendLine(" update t_rm_vip_info set acc_num = ISNULL(acc_num,0) + @send_acc, vip_date =GETDATE() where card_id = @card_id ");

                pList.Add(new SqlParameter("@branch_no", t.BranchNo));
                // Rounded to two decimals with Math.Round's default to-even rule, e.g. 10.125
                // becomes 10.12.
                pList.Add(new SqlParameter("@send_acc", Math.Round(t.SendAcc, 2)));
                pList.Add(new SqlParameter("@oper_id", t.OperId));
                pList.Add(new SqlParameter("@flow_no", t.FlowNo));
                pList.Add(new SqlParameter("@card_id", t.CardId));
                pList.Add(new SqlParameter("@oper_date", t.SendTime));
                // The flow number is appended after a '#', e.g. memo "bonus" with flow F1 gives
                // "bonus#F1".
                pList.Add(new SqlParameter("@memo", string.Format("{0}#{1}", t.Memo, t.FlowNo)));

                // Success means the batch reported at least one affected row.
                bool success = _evmetorRepository.Database.ExecuteSqlCommand(sql.ToString(), pList.ToArray()) > 0;
                result = ExecuteResult.Excute(success);
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into a failed result, so callers never see it
                // thrown.
                Logger.Error(string.Format("赠送积分失败:{0}", ex.ToString()));
                result = ExecuteResult.Excute(false, "赠送过程出现异常错误");
            }
            return result;
        }
    }
}
