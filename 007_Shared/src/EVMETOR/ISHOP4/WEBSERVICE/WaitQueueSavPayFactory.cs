/*
 * Books stored-value card payments from POS terminals one at a time and lets terminals check which
 * payments of a sale were booked. Add takes a process-wide lock and looks up t_rm_vip_savpay_temp
 * by flow number and payment number. Only when no record is found does it charge the card through
 * PosServiceBll.SavCardPlusAmt2 and record the result, so a resent payment gets its first result
 * back. GetCheckSavPayList and GetSavPayCard only read data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Common;
using JalviNo.eShop.PosModel;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 排队储值支付：收款机的储值卡付款逐笔排队记账（同一时刻只记一笔），同一流水号的同一笔只记一次；
    /// 每笔记在t_rm_vip_savpay_temp，收款机可按流水号检查是否都已记账
    /// </summary>
    public static class WaitQueueSavPayFactory
    {
        /// <summary>
        /// Lock object shared by all Add calls in this process; the lookup, charge and record steps
        /// of one call run under it together.
        /// </summary>
        private static readonly object queue = new object();

        /// <summary>
        /// 记一笔储值卡付款：已记过的直接返回原结果；余额不足或卡不能用时失败，message说明原因
        /// </summary>
        public static bool Add(t_rm_vip_savpay_temp temp, out StoredSavDTO row, ref string message)
        {
            // A missing pay_num is treated as payment 0 for both the lookup and the record.
            int payNum = temp.pay_num ?? 0;
            // The result starts as FAILURE and is switched only on the success paths.
            row = new StoredSavDTO { flow_no = temp.flow_no, pay_num = payNum, card_id = temp.card_id, pay_amt = temp.pay_amt, flag = StoredFlag.FAILURE };
            if (string.IsNullOrEmpty(temp.flow_no) || string.IsNullOrEmpty(temp.card_id))
            {
                message = "储值支付缺少流水号或卡号！";
                return false;
            }
            lock (queue)
            {
                // The check runs inside the lock, so two threads sending the same payment cannot
                // both reach the charge.
                DataTable done = Booked(temp.flow_no, payNum);
                if (done.Rows.Count > 0)
                {
                    // A repeat returns the residual stored at first booking, not the current
                    // balance, and leaves message as it was passed in.
                    row.residual_amt = Convert.ToDecimal(done.Rows[0]["residual_amt"]);
                    row.flag = StoredFlag.ALLSUCCESS;
                    return true;
                }
                ExecuteResult<decimal> r = new PosServiceBll().SavCardPlusAmt2(temp.branch_no, false, temp.card_id, temp.card_no, string.Empty, temp.pay_amt, false,
                    temp.flow_no, temp.oper_id, false, null, payNum.ToString());
                message = r.Message ?? string.Empty;
                // On failure nothing is recorded, so a later call with the same numbers attempts
                // the charge again.
                if (!r.Success)
                {
                    return false;
                }
                // Stores r.Data as residual_amt; later Add and GetCheckSavPayList calls read it
                // from this record.
                DBHelper.ExecuteNonQuery("INSERT INTO t_rm_vip_savpay_temp (flow_no, pay_num, branch_no, pos_id, card_id, pay_amt, residual_amt, oper_id, oper_date) " +
                    "VALUES (@flow, @num, @branch, @pos, @card, @amt, @residual, @oper, GETDATE())",
                    DBHelper.Param("@flow", temp.flow_no), DBHelper.Param("@num", payNum), DBHelper.Param("@branch", temp.branch_no ?? ""), DBHelper.Param("@pos", temp.pos_id ?? ""),
                    DBHelper.Param("@card", temp.card_id), DBHelper.Param("@amt", temp.pay_amt), DBHelper.Param("@residual", r.Data), DBHelper.Param("@oper", temp.oper_id ?? ""));
                row.residual_amt = r.Data;
                row.flag = StoredFlag.ALLSUCCESS;
                return true;
            }
        }

        private static DataTable Booked(string flowNo, int payNum)
        {
            return DBHelper.GetData("SELECT flow_no, pay_num, card_id, pay_amt, residual_amt FROM t_rm_vip_savpay_temp WHERE flow_no = @flow AND pay_num = @num",
                DBHelper.Param("@flow", flowNo), DBHelper.Param("@num", payNum));
        }

        /// <summary>
        /// 检查一个流水号的各笔储值支付（pay_nums为空时为已记的全部）：每笔一行，已记账的flag为ALLSUCCESS，没有记账的为FAILURE
        /// </summary>
        public static bool GetCheckSavPayList(CheckSavPayParam param, out List<SavPaySubmitResult> results, ref string message)
        {
            results = new List<SavPaySubmitResult>();
            var nums = new List<int>();
            // Explicit payment numbers are checked as given. Otherwise the booked numbers are read
            // back, so every row then reports success.
            if (param.pay_nums != null && param.pay_nums.Count > 0)
            {
                nums.AddRange(param.pay_nums);
            }
            else
            {
                foreach (DataRow dr in DBHelper.GetData("SELECT pay_num FROM t_rm_vip_savpay_temp WHERE flow_no = @flow ORDER BY pay_num", DBHelper.Param("@flow", param.flow_no)).Rows)
                {
                    nums.Add(Convert.ToInt32(dr["pay_num"]));
                }
            }
            foreach (int num in nums)
            {
                DataTable done = Booked(param.flow_no, num);
                var row = new StoredSavDTO { flow_no = param.flow_no, pay_num = num, flag = done.Rows.Count > 0 ? StoredFlag.ALLSUCCESS : StoredFlag.FAILURE };
                if (done.Rows.Count > 0)
                {
                    row.card_id = done.Rows[0]["card_id"].ToString();
                    row.pay_amt = Convert.ToDecimal(done.Rows[0]["pay_amt"]);
                    row.residual_amt = Convert.ToDecimal(done.Rows[0]["residual_amt"]);
                }
                // Each number yields one result; unbooked ones carry a message naming the payment
                // number.
                results.Add(new SavPaySubmitResult { success = done.Rows.Count > 0, flag = row.flag, Row = row, message = done.Rows.Count > 0 ? string.Empty : "第" + num + "笔储值支付没有记账！" });
            }
            // True is returned even when no payments exist; callers recognise that case by the
            // empty list and this message.
            if (results.Count == 0)
            {
                message = "流水号[" + param.flow_no + "]没有储值支付！";
            }
            return true;
        }

        /// <summary>会员卡的储值信息；卡不存在时失败</summary>
        public static bool GetSavPayCard(SavPayCardParam param, ref SavPayCardResult result, ref string message)
        {
            DataTable dt = DBHelper.GetData("SELECT card_id, card_no, vip_name, card_status FROM t_rm_vip_info WHERE card_id = @card", DBHelper.Param("@card", param.card_id));
            if (dt.Rows.Count == 0)
            {
                message = "会员卡[" + param.card_id + "]不存在！";
                return false;
            }
            DataRow dr = dt.Rows[0];
            result.card_id = dr["card_id"].ToString();
            result.card_no = dr["card_no"].ToString();
            result.vip_name = dr["vip_name"].ToString();
            result.card_status = dr["card_status"].ToString();
            // The balance comes from GetResidualAmtByVip, not from the row queried above.
            result.residual_amt = new PosServiceBll().GetResidualAmtByVip(result.card_id);
            return true;
        }
    }
}
