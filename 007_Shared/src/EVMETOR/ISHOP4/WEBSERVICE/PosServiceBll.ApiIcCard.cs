/*
 * POS queries that only the queue-calling Web API uses: appointment counts, duplicate checks for
 * stored-value and Plus flows, IC/M1 card login, lookup and spending, system parameters,
 * gift-package plans and gift certificates. Checks that return a string return an empty string on
 * success and a message otherwise. Card spending goes through SavCardPlusAmt2, and its result is
 * flattened into a one-row table. Certificates from the POS are inserted only when their number is
 * new, so repeated uploads do not duplicate them.
 */
using System;
using System.Data;
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.Application.Core;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// Web API（POSController.QueueCalling）才用到的POS业务：预约数、储值与Plus流水、IC/M1卡、礼包方案
    /// </summary>
    public partial class PosServiceBll
    {
        /// <summary>门店今天起待服务（status为0）的预约数</summary>
        public Result<int> GetVipAppointmentCount(string branchNo)
        {
            // DateTime.Today is midnight, so appointments from the start of today and every later
            // day are counted.
            return new Result<int>().SetData(Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_appointment WHERE branch_no = @branch AND appointment_date >= @today AND status = 0",
                P("@branch", branchNo), P("@today", DateTime.Today))));
        }

        /// <summary>门店的这个流水号是否已有储值流水</summary>
        public bool IsExistsSavList(string flow_no, string branch_no)
        {
            // Only a flow number within the same branch counts; the same number at another branch
            // gives false.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_vip_savelist WHERE flow_no = @flow AND branch_no = @branch", P("@flow", flow_no), P("@branch", branch_no))) > 0;
        }

        /// <summary>门店的这个流水号是否已有Plus流水</summary>
        public bool IsExistsPlusFlow(string flow_no, string branch_no)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM t_rm_tend_luggage_info WHERE flow_no = @flow AND branch_no = @branch", P("@flow", flow_no), P("@branch", branch_no))) > 0;
        }

        #region IC/M1卡

        /// <summary>IC卡操作员校验：通过为空字符串，否则为原因</summary>
        public string GetCheckInfo(string user, string password)
        {
            // An unknown operator gives null, and a row with no password gives DBNull; both are
            // reported as a missing operator.
            object pw = Scalar("SELECT oper_pw FROM t_sys_operator WHERE oper_id = @oper", P("@oper", user));
            if (pw == null || pw == DBNull.Value)
            {
                return "操作员[" + user + "]不存在！";
            }
            // A null password compares as an empty string; the comparison is exact and
            // case-sensitive.
            return pw.ToString() == (password ?? "") ? string.Empty : "操作员密码错误！";
        }

        /// <summary>IC卡会员（type_no为空时不限类型）</summary>
        public DataTable GetVipInfoReturnDt(string user, string type_no, string card_id)
        {
            // A null type_no becomes "" and switches the type filter off.
            return ShowResidual(Query("SELECT card_id, card_no, card_type, card_status, vip_name, mobile, branch_no, acc_num, residual_amt FROM t_rm_vip_info WHERE card_id = @card AND (@type = '' OR card_type = @type)",
                P("@card", card_id), P("@type", type_no ?? "")));
        }

        /// <summary>IC卡密码校验：通过为空字符串，否则为原因</summary>
        public string GetCheckPass(string user, string card_id, string password)
        {
            return CheckCardPass(card_id, password) ? string.Empty : "会员卡密码错误！";
        }

        /// <summary>
        /// IC卡消费：校验卡密码后扣储值consume_amt；一行结果：success、message、residual_amt
        /// </summary>
        public DataTable SetVipManageReturnDt(string icuser, string type_no, string branch_no, string flow_no, string card_id, decimal consume_num, decimal consume_amt, string card_pass)
        {
            // The card password and the amount consume_amt are forwarded to SavCardPlusAmt2, whose
            // result decides success, message and balance.
            ExecuteResult<decimal> r = SavCardPlusAmt2(branch_no, false, card_id, string.Empty, card_pass, consume_amt, true, flow_no, icuser, false, null, string.Empty);
            var dt = new DataTable();
            dt.Columns.Add("success", typeof(bool));
            dt.Columns.Add("message");
            dt.Columns.Add("residual_amt", typeof(decimal));
            // A null message becomes an empty string, so the table always has exactly one complete
            // row.
            dt.Rows.Add(r.Success, r.Message ?? string.Empty, r.Data);
            return dt;
        }

        /// <summary>所有会员类型</summary>
        public DataTable GetAllVipTypeInfoReturnDt()
        {
            return Query("SELECT type_id, type_name, discount, acc_flag FROM t_rm_vip_type ORDER BY type_id");
        }

        /// <summary>会员卡所属类型是否积分</summary>
        public string GetAccFlag(string card_id)
        {
            // The inner join gives no row when the card or its type is missing, so the result is
            // whatever Str gives for null.
            return Str(Scalar("SELECT t.acc_flag FROM t_rm_vip_info v JOIN t_rm_vip_type t ON t.type_id = v.card_type WHERE v.card_id = @card", P("@card", card_id)));
        }

        /// <summary>M1卡的扇区密码（系统参数pos_m1_pwd）</summary>
        public string GetM1Pwd()
        {
            // Reads one system parameter by its id.
            return Str(Scalar("SELECT sys_var_value FROM t_sys_system WHERE sys_var_id = 'pos_m1_pwd'"));
        }

        #endregion

        /// <summary>已审核的礼包方案（keyword匹配方案号或名称）</summary>
        public DataTable GetGiftPackagePlan(string keyword)
        {
            // A null or empty keyword lists every approved plan; otherwise either the plan number
            // or the name must contain it.
            return Query("SELECT package_planno, plan_name, branch_no FROM t_rm_vip_packageplan_master WHERE approve_flag = '1' AND (@key = '' OR package_planno LIKE '%' + @key + '%' OR plan_name LIKE '%' + @key + '%') ORDER BY package_planno",
                P("@key", keyword ?? ""));
        }

        /// <summary>前台是否开启了二维码登录注册（系统参数pos_qrlogin_regist为1）；branchNo为门店</summary>
        public bool QrLoginRegist(string branchNo)
        {
            // Only the exact value "1" turns the feature on; any other value, or no row, gives
            // false.
            return Str(Scalar("SELECT sys_var_value FROM t_sys_system WHERE sys_var_id = 'pos_qrlogin_regist'")) == "1";
        }
    
        /// <summary>销售流水用到的会员生日方案</summary>
        public DataTable GetVipBirthdayPlanNo(string flowNo)
        {
            // DISTINCT returns each plan once even when it applied to several lines of the flow.
            return Query("SELECT DISTINCT plan_no FROM t_rm_vip_birthday_flow WHERE flow_no = @flow", P("@flow", flowNo));
        }
    
        #region 礼品券

        /// <summary>券类别限用的商品（服务）</summary>
        public DataTable GetCertLimitService(string cert_code)
        {
            // Ordered by item_no; an unknown code returns an empty table.
            return Query("SELECT cert_code, item_no FROM t_rm_cert_item WHERE cert_code = @code ORDER BY item_no", P("@code", cert_code));
        }

        /// <summary>会员未用且未过期的券（不限门店）</summary>
        public DataTable GetVipGiftCertInfo(string cardId)
        {
            // Passes an empty branch to the two-argument overload.
            return GetVipGiftCertInfo(cardId, string.Empty);
        }

        /// <summary>这张小票送出的券已被使用的金额（consume_amt）</summary>
        public DataTable GetGiftCertConsumeAmtBySendFlowNo(string saleFlowNo)
        {
            // Always one row: the total of used certificates issued by this sale, or 0 when there
            // are none.
            return Query("SELECT ISNULL(SUM(cert_amt), 0) AS consume_amt FROM t_rm_gift_cert WHERE send_flow_no = @flow AND cert_status = '1'", P("@flow", saleFlowNo));
        }

        /// <summary>保存POS发出的券（已有的券号不重复写），Data为写入的张数</summary>
        public Result<int> SaveGiftInfo(System.Collections.Generic.List<t_rm_gift_certificate> data)
        {
            int n = 0;
            // A null list is treated as empty, so the result is 0.
            foreach (t_rm_gift_certificate c in data ?? new System.Collections.Generic.List<t_rm_gift_certificate>())
            {
                // NOT EXISTS makes an existing cert_no insert nothing, so repeated certificates
                // within the list or from earlier uploads are skipped. For three certificates of
                // which one exists, n is 2.
                n += Exec("INSERT INTO t_rm_gift_cert (cert_no, cert_code, card_id, gift_type, cert_amt, cert_status, begin_date, end_date, oper_date) " +
                          "SELECT @no, @code, @card, @type, @amt, @status, @begin, @end, GETDATE() WHERE NOT EXISTS (SELECT 1 FROM t_rm_gift_cert WHERE cert_no = @no)",
                    P("@no", c.cert_no), P("@code", c.cert_code), P("@card", c.card_id), P("@type", c.gift_type), P("@amt", c.cert_amt), P("@status", c.cert_status ?? "0"),
                    P("@begin", (object)c.begin_date ?? DBNull.Value), P("@end", (object)c.end_date ?? DBNull.Value));
            }
            return new Result<int>().SetData(n);
        }

        #endregion
    }
}
