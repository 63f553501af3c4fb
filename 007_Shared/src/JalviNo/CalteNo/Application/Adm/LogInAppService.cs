/*
 * Two POS login services. CheckPOSLoginStatus asks LockOper for the online list and grant data and
 * reports whether the operator already holds a session on another terminal. ValueCardAutoRebate
 * credits due stored-value records back into VIP card balances through DBHelper and marks those
 * records settled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.Application.Adm
{
    /// <summary>
    /// POS登录相关的服务
    /// </summary>
    public class LogInAppService
    {
        /// <summary>
        /// 操作员是否已在别的POS上登录：查许可服务的在线列表。列表取不到时返回false（原因在errMsg），登录交给许可服务判断；
        /// customer为授权信息中的客户
        /// </summary>
        public bool CheckPOSLoginStatus(string operId, string guid, string branchNo, ref string errMsg, ref string customer, string status)
        {
            string msg = string.Empty;
            List<OnlineUser> users = LockOper.OnlineListSoftV2(branchNo, operId, ref msg);
            // A failed list fetch returns false with the reason, leaving the login decision to the
            // lock service.
            if (!string.IsNullOrEmpty(msg))
            {
                errMsg = msg;
                return false;
            }
            var grant = new LockOperResult<LockGrantResultData>();
            // The grant lookup only fills customer; when it fails, customer keeps its incoming
            // value and its message is not reported.
            if (LockOper.GrantInfoSoftV2(operId, branchNo, "", ref grant, ref msg) == 0 && grant.Data != null)
            {
                customer = grant.Data.Customer ?? string.Empty;
            }
            foreach (OnlineUser u in users)
            {
                // A conflict needs the same operator online under a non-empty guid different from
                // this session's, so logging in again with the same guid is allowed.
                if (u.oper_id == operId && "是".Equals(u.pos_online) && !string.IsNullOrEmpty(u.guid) && u.guid != guid)
                {
                    errMsg = "该账号已登录，禁止再进行登录！";
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 储值卡自动回款：本门店到期未回款的储值记录（oper_type为R、com_flag为0）记回会员卡余额并标为已回款
        /// </summary>
        public void ValueCardAutoRebate(string operId, string branchNo)
        {
            // One timestamp bounds both the summing query and the marking update so they use the
            // same cutoff.
            DateTime now = DateTime.Now;
            DataTable due = DBHelper.GetData("SELECT v.card_id, v.residual_amt, SUM(s.sav_amt) AS sav_amt FROM t_rm_vip_info v JOIN t_rm_vip_savelist s ON s.card_id = v.card_id " +
                "WHERE s.branch_no = @branch AND s.oper_type = 'R' AND s.com_flag = '0' AND s.ope_date <= @now GROUP BY v.card_id, v.residual_amt",
                DBHelper.Param("@branch", branchNo), DBHelper.Param("@now", now));
            foreach (DataRow row in due.Rows)
            {
                // Balances are stored encrypted: decrypt, add the card's due total, encrypt again,
                // e.g. 100 plus records of 30 and 20 stores 150.
                DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_info SET residual_amt = @res WHERE card_id = @card",
                    DBHelper.Param("@res", AmtDeEncrypt.Encrypt(AmtDeEncrypt.Decrypt(SIConverter.TryStr(row["residual_amt"])) + SIConverter.TryDec(row["sav_amt"]))),
                    DBHelper.Param("@card", row["card_id"]));
            }
            // Records are settled by the same filter, with com_flag 1 and the running operator
            // recorded.
            DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_savelist SET com_flag = '1', oper_id = @oper WHERE branch_no = @branch AND oper_type = 'R' AND com_flag = '0' AND ope_date <= @now",
                DBHelper.Param("@oper", operId), DBHelper.Param("@branch", branchNo), DBHelper.Param("@now", now));
        }
    }
}
