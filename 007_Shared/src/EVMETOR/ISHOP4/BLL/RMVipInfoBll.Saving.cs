/*
 * Stored-value helpers: validates a coupon-bag gift on a recharge, and lists recharge grant rules
 * and daily recharge totals. RMVipSaveSetBll reads the recharge rules and their designated payment
 * items. Rule lookups and coupon-bag checks delegate to PosServiceBll; the totals and the item
 * list are direct queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.WEBSERVICE;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员储值：充值赠券包校验、发放储值规则、充值金额统计
    /// </summary>
    public partial class RMVipInfoBll
    {
        /// <summary>
        /// 充值赠券包校验（data：card_id、sendCertBagCode、sendCertBagQty、sendCertBagCnt）：会员须存在，券包须存在且可用，赠送张数须大于0；
        /// 不通过时msg说明原因
        /// </summary>
        public bool CertBagValidate(Dictionary<string, string> data, ref string msg)
        {
            int qty, cnt;
            int.TryParse(data["sendCertBagQty"], out qty);
            int.TryParse(data["sendCertBagCnt"], out cnt);
            // An unparsable quantity or count becomes 0, so the product rejects missing, zero or
            // negative values. For example, qty 2 and cnt 3 give 6, which passes. data must
            // contain all four keys, or the indexers throw.
            if (qty * cnt <= 0)
            {
                msg = "赠送券包的数量须大于0！";
                return false;
            }
            // Only the single bag code from data is checked.
            return new PosServiceBll().CertbagFlowValidator(data["card_id"], new List<string> { data["sendCertBagCode"] }, null, ref msg);
        }

        /// <summary>门店当前可用的全部充值发放规则</summary>
        public DataTable GetSavingGrant(string BranchNo)
        {
            // Passes a very large recharge amount, an empty card type and no flow id.
            return PosServiceBll.SaveSetQuery(999999999999m, BranchNo, string.Empty, null);
        }

        /// <summary>门店期间内每日的充值金额与笔数（储值流水中的充值与冲正）</summary>
        public DataTable GetSavAmt(string BranchNo, DateTime BeginDate, DateTime EndDate)
        {
            return DBHelper.GetData("SELECT CONVERT(varchar(10), ope_date, 120) AS sav_date, SUM(sav_amt) AS sav_amt, COUNT(*) AS sav_count FROM t_rm_vip_savelist " +
                "WHERE branch_no = @branch AND oper_type IN ('I', 'R') AND ope_date >= @from AND ope_date < @to GROUP BY CONVERT(varchar(10), ope_date, 120) ORDER BY sav_date",
                DBHelper.Param("@branch", BranchNo), DBHelper.Param("@from", BeginDate.Date), DBHelper.Param("@to", EndDate.Date.AddDays(1)));
        }
    }

    /// <summary>
    /// 会员充值规则（t_rm_vip_saveset）及其指定付款商品
    /// </summary>
    public partial class RMVipSaveSetBll
    {
        /// <summary>充值金额适用的规则（见PosServiceBll.GetUsedRechargeType）；flowId不为空时只取此规则</summary>
        public DataTable GetSaveSetDt(decimal rechareAmt, string branchNo, string cardType, decimal? flowId)
        {
            return PosServiceBll.SaveSetQuery(rechareAmt, branchNo, cardType, flowId);
        }

        /// <summary>规则指定的付款商品：check_flag 1商品、2类别、3品牌，附名称与付款比例</summary>
        public DataTable GetVipSaveSetSpec(string flowId)
        {
            // check_flag decides which of the three left joins supplies the name. Any flag other
            // than '1' or '2' is labelled as brand. The flow id is compared as text, and a null
            // flowId is sent as an empty string.
            return DBHelper.GetData("SELECT s.check_flag, CASE s.check_flag WHEN '1' THEN '商品' WHEN '2' THEN '类别' ELSE '品牌' END AS check_flag_desc, s.check_item_no, " +
                "CASE s.check_flag WHEN '1' THEN i.item_name WHEN '2' THEN c.item_clsname ELSE b.item_brandname END AS check_item_name, s.pay_rate FROM t_rm_vip_saveset_spec s " +
                "LEFT JOIN t_bd_item_info i ON s.check_flag = '1' AND i.item_no = s.check_item_no LEFT JOIN t_bd_item_cls c ON s.check_flag = '2' AND c.item_clsno = s.check_item_no " +
                "LEFT JOIN t_bd_item_brand b ON s.check_flag = '3' AND b.item_brand = s.check_item_no WHERE CAST(s.flow_id AS varchar(20)) = @flow ORDER BY s.check_flag, s.check_item_no",
                DBHelper.Param("@flow", flowId ?? ""));
        }
    }
}
