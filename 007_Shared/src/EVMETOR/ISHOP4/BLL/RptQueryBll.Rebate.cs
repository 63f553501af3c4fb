/*
 * Supplies the data for branch rebates. It reads a branch's sale flow rows in a date range, with
 * item category and brand, and can count the same rows. It also reads the branch's rebate rates
 * and records each rebate line in t_rm_rebate_flow. The flow query and the count share one
 * FROM/WHERE text and one parameter builder, so both always cover the same rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class RptQueryBll
    {
        /// <summary>
        /// Head office 0000 may read any branch. Any other login gets rows only when the requested
        /// branch_no equals the login branch.
        /// </summary>
        private const string DcmFlowFrom = " FROM t_rm_saleflow s LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no"
            + " WHERE s.branch_no = @branch_no AND s.oper_date >= @start AND s.oper_date < @end AND (@login_branch = '0000' OR s.branch_no = @login_branch)";

        private static System.Data.SqlClient.SqlParameter[] DcmFlowParams(Dictionary<string, string> ht)
        {
            // Both dates are cut to midnight and the end moves forward to the next midnight, so
            // whole days are covered: a start and end on the same day give one full day. A missing
            // key throws KeyNotFoundException and text that is not a date throws FormatException.
            return new[] { DBHelper.Param("@branch_no", ht["branch_no"]), DBHelper.Param("@start", Convert.ToDateTime(ht["oper_date_start"]).Date),
                DBHelper.Param("@end", Convert.ToDateTime(ht["oper_date_end"]).Date.AddDays(1)), DBHelper.Param("@login_branch", ht["loginBranchNo"]) };
        }

        /// <summary>
        /// 门店在日期范围（oper_date_start至oper_date_end，含当天）内的销售流水，带商品类别与品牌；非总部登录只查本门店
        /// </summary>
        public DataTable GetDcmFlowBranch(Dictionary<string, string> ht)
        {
            // sale_money is returned twice, as sheet_amt and as sub_amt, and flow_no is returned
            // as sheet_no. Rows are ordered by flow_id.
            return DBHelper.GetData("SELECT s.flow_id, s.flow_no AS sheet_no, s.item_no, i.item_clsno, i.item_brand, s.sale_money AS sheet_amt, s.sale_money AS sub_amt, s.oper_date"
                + DcmFlowFrom + " ORDER BY s.flow_id", DcmFlowParams(ht));
        }

        /// <summary>
        /// 同GetDcmFlowBranch条件的流水行数
        /// </summary>
        public int GetDcmFlowCount(Dictionary<string, string> ht)
        {
            // Prefixes the shared FROM/WHERE text with COUNT(*) and uses the same parameters, so
            // the count equals the number of rows GetDcmFlowBranch returns.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*)" + DcmFlowFrom, DcmFlowParams(ht)));
        }

        /// <summary>
        /// 门店的返利比例明细（t_rm_rebate_detail）：type_no 1商品、2类别、3品牌，item_no为对应编码
        /// </summary>
        public DataTable GetRebateDetail(string branchNo)
        {
            return DBHelper.GetData("SELECT sheet_no, type_no, item_no, rebate_rate FROM t_rm_rebate_detail WHERE branch_no = @branch_no ORDER BY sheet_no",
                DBHelper.Param("@branch_no", branchNo));
        }

        /// <summary>
        /// 记一条返利流水（t_rm_rebate_flow）
        /// </summary>
        public int InsertRebateFlow(string branchNo, decimal flowId, string sheetNo, string itemNo, decimal sheetAmt, int rebateRate, decimal rebateAmt,
            string rebateSheetNo, string typeNo, string operDate)
        {
            // operDate arrives as text and is converted with Convert.ToDateTime, which uses the
            // current culture and throws on text it cannot parse.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_rm_rebate_flow (branch_no, flow_id, sheet_no, item_no, sheet_amt, rebate_rate, rebate_amt, rebate_sheet_no, type_no, oper_date) "
                + "VALUES (@branch_no, @flow_id, @sheet_no, @item_no, @sheet_amt, @rebate_rate, @rebate_amt, @rebate_sheet_no, @type_no, @oper_date)",
                DBHelper.Param("@branch_no", branchNo), DBHelper.Param("@flow_id", flowId), DBHelper.Param("@sheet_no", sheetNo), DBHelper.Param("@item_no", itemNo),
                DBHelper.Param("@sheet_amt", sheetAmt), DBHelper.Param("@rebate_rate", rebateRate), DBHelper.Param("@rebate_amt", rebateAmt),
                DBHelper.Param("@rebate_sheet_no", rebateSheetNo), DBHelper.Param("@type_no", typeNo), DBHelper.Param("@oper_date", Convert.ToDateTime(operDate)));
        }
    }
}
