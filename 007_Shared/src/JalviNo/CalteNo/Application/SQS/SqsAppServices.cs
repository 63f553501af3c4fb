/*
 * Defines five old-account reports that only build their SQL; running it on the old-account
 * database is inherited. Each CreateReportSql starts from the DateBranchWhere fragment for its
 * table alias. That fragment must open the WHERE clause, because it is appended right after the
 * FROM and JOIN text and the later pieces start with AND. EqualWhere or custom AND conditions
 * follow, and each pushes its values into the shared parameter list. Returns (sell_way 'B') and
 * outgoing stock (db_no '-') are negated or split out as each report needs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.Application.SQS
{
    /// <summary>
    /// (旧账本)库存流水：库存流水 t_im_flow 的逐笔明细（db_no + 入库、- 出库）。条件另有 item_no、trans_no（单据类型）。
    /// </summary>
    public class RptImflowQueryAppService : OldAccountReportAppService<RptImflowQueryDTO>
    {
        protected override string DefaultSortField { get { return "flow_id"; } }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            // Optional equality filters on item and document type follow the shared date, branch
            // and scope fragment.
            string where = DateBranchWhere("f", dicParams, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters)
                + EqualWhere("f.item_no", "item_no", dicParams, parameters) + EqualWhere("f.trans_no", "trans_no", dicParams, parameters);
            // in_qnty and out_qnty split a row's qnty by db_no, while flow_amt is signed. For
            // example, db_no '-' with qnty 5 and amount 30 gives in 0, out 5 and flow -30. A row
            // with any other db_no counts in neither quantity and keeps a positive amount.
            return "SELECT f.flow_id, f.sheet_no, f.trans_no, CONVERT(varchar(19), f.oper_date, 120) AS oper_date, f.branch_no, f.item_no,"
                + " ISNULL(i.item_name, '') AS item_name, f.db_no,"
                + " CASE WHEN f.db_no = '+' THEN f.qnty ELSE 0 END AS in_qnty, CASE WHEN f.db_no = '-' THEN f.qnty ELSE 0 END AS out_qnty,"
                + " CASE WHEN f.db_no = '-' THEN -f.amount ELSE f.amount END AS flow_amt"
                + " FROM t_im_flow f LEFT JOIN t_bd_item_info i ON i.item_no = f.item_no" + where;
        }
    }

    /// <summary>
    /// (旧账本)进销存日汇总：库存流水按日期、分店、商品合计入库、出库数量与金额。条件另有 item_no。
    /// </summary>
    public class RptJxcDaySumQueryAppService : OldAccountReportAppService<RptJxcDaySumQueryDTO>
    {
        /// <summary>
        /// group_key starts with the yyyy-mm-dd date, so sorting on it orders by day, then branch,
        /// then item.
        /// </summary>
        protected override string DefaultSortField { get { return "group_key"; } }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            string where = DateBranchWhere("f", dicParams, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters)
                + EqualWhere("f.item_no", "item_no", dicParams, parameters);
            // Unlike flow_amt in the detail report, in_amt and out_amt stay positive; only
            // net_qnty is signed. For example, +10 and -3 on one day give in 10, out 3 and net 7.
            // item_name uses MAX because it is not in the GROUP BY.
            return "SELECT CONVERT(varchar(10), f.oper_date, 120) + '|' + f.branch_no + '|' + f.item_no AS group_key,"
                + " CONVERT(varchar(10), f.oper_date, 120) AS oper_date, f.branch_no, f.item_no, MAX(ISNULL(i.item_name, '')) AS item_name,"
                + " SUM(CASE WHEN f.db_no = '+' THEN f.qnty ELSE 0 END) AS in_qnty, SUM(CASE WHEN f.db_no = '+' THEN f.amount ELSE 0 END) AS in_amt,"
                + " SUM(CASE WHEN f.db_no = '-' THEN f.qnty ELSE 0 END) AS out_qnty, SUM(CASE WHEN f.db_no = '-' THEN f.amount ELSE 0 END) AS out_amt,"
                + " SUM(CASE WHEN f.db_no = '-' THEN -f.qnty ELSE f.qnty END) AS net_qnty"
                + " FROM t_im_flow f LEFT JOIN t_bd_item_info i ON i.item_no = f.item_no" + where
                + " GROUP BY CONVERT(varchar(10), f.oper_date, 120), f.branch_no, f.item_no";
        }
    }

    /// <summary>
    /// (旧账本)商品销售查询：销售流水按商品合计。条件另有 oper_id（收银员）、item_clsno（含下级）、item_brand、item_no。
    /// </summary>
    public class RptItemSaleQueryAppService : OldAccountReportAppService<RptItemSaleQueryDTO>
    {
        protected override string DefaultSortField { get { return "item_no"; } }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            // The brand filter is on the joined item table, so when it is set, sales whose item
            // has no t_bd_item_info row are left out.
            string where = DateBranchWhere("s", dicParams, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters)
                + EqualWhere("s.oper_id", "oper_id", dicParams, parameters) + EqualWhere("i.item_brand", "item_brand", dicParams, parameters)
                + EqualWhere("s.item_no", "item_no", dicParams, parameters);
            string cls = ParamStr(dicParams, "item_clsno");
            // The class code is matched as a prefix so that sub-classes are included: 01 matches
            // both 01 and 0102.
            if (!string.IsNullOrEmpty(cls))
            {
                where += " AND i.item_clsno LIKE @item_clsno";
                parameters.Add(new SqlParameter("@item_clsno", cls + "%"));
            }
            // Returns are subtracted from both quantity and amount, so an item sold 5 times and
            // returned twice shows 3.
            return "SELECT s.item_no, MAX(ISNULL(i.item_name, '')) AS item_name, MAX(ISNULL(i.item_clsno, '')) AS item_clsno,"
                + " SUM(CASE WHEN s.sell_way = 'B' THEN -s.sale_qnty ELSE s.sale_qnty END) AS sale_qnty,"
                + " SUM(CASE WHEN s.sell_way = 'B' THEN -s.sale_money ELSE s.sale_money END) AS sale_amt"
                + " FROM t_rm_saleflow s LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no" + where
                + " GROUP BY s.item_no";
        }
    }

    /// <summary>
    /// (旧账本)收银统计明细：付款流水逐笔（退货记负）。条件另有 oper_id（收银员）、pay_way。
    /// </summary>
    public class RptPayFlowQueryAppService : OldAccountReportAppService<RptPayFlowQueryDTO>
    {
        protected override string DefaultSortField { get { return "com_no"; } }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            // Filters by cashier and payment way follow the shared fragment.
            string where = DateBranchWhere("p", dicParams, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters)
                + EqualWhere("p.oper_id", "oper_id", dicParams, parameters) + EqualWhere("p.pay_way", "pay_way", dicParams, parameters);
            // Returns give a negative amount, and a null sale_amount counts as 0. The payment name
            // is left-joined, so an unknown pay_way still appears with an empty name.
            return "SELECT p.com_no, p.flow_no, CONVERT(varchar(19), p.oper_date, 120) AS oper_date, p.branch_no, ISNULL(p.oper_id, '') AS oper_id,"
                + " ISNULL(p.pay_way, '') AS pay_way, ISNULL(w.pay_name, '') AS pay_name, p.sell_way,"
                + " CASE WHEN p.sell_way = 'B' THEN -ISNULL(p.sale_amount, 0) ELSE ISNULL(p.sale_amount, 0) END AS pay_amount"
                + " FROM t_rm_payflow p LEFT JOIN t_bd_payment_info w ON w.pay_way = p.pay_way" + where;
        }
    }

    /// <summary>
    /// (旧账本)会员消费查询：会员（有卡号）的销售流水按卡合计。条件另有 card_id。
    /// </summary>
    public class RptVipSaleQueryAppService : OldAccountReportAppService<RptVipSaleQueryDTO>
    {
        protected override string DefaultSortField { get { return "card_id"; } }

        protected override string CreateReportSql(Dictionary<string, JToken> dicParams, string operId, string branchNo, string tradeType,
            bool isAreaLogin, string areaNo, DateTime? reportTime, List<SqlParameter> parameters)
        {
            // Rows without a card id are dropped, so only member sales are totalled. This
            // condition is added even when no card_id filter is given.
            string where = DateBranchWhere("s", dicParams, branchNo, tradeType, isAreaLogin, areaNo, reportTime, parameters)
                + EqualWhere("s.card_id", "card_id", dicParams, parameters) + " AND ISNULL(s.card_id, '') <> ''";
            // bill_count counts distinct flow numbers of non-return rows only, since COUNT ignores
            // the NULL given to returns. For example, two lines on one receipt plus one return
            // receipt count as 1.
            return "SELECT s.card_id, MAX(ISNULL(v.vip_name, '')) AS vip_name,"
                + " COUNT(DISTINCT CASE WHEN s.sell_way = 'B' THEN NULL ELSE s.flow_no END) AS bill_count,"
                + " SUM(CASE WHEN s.sell_way = 'B' THEN -s.sale_money ELSE s.sale_money END) AS sale_amt"
                + " FROM t_rm_saleflow s LEFT JOIN t_rm_vip_info v ON v.card_id = s.card_id" + where
                + " GROUP BY s.card_id";
        }
    }
}
