/*
 * Looks up the branches an operator may use with one parameterized SQL query and returns them in a
 * GrantBranch.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using JalviNo.CalteNo.Domain.Admin.Contract;

namespace JalviNo.CalteNo.Domain.Admin.Implement
{
    /// <summary>
    /// 操作员权限服务
    /// </summary>
    public partial class OperGrantService : IOperGrantService
    {
        /// <summary>
        /// 操作员有权限的分店：区域操作员为本区域内授权给他的分店（t_sys_oper_branch），其他为登录分店；type 为分店经营类型（-1 不限）
        /// </summary>
        public GrantBranch GetGrantBranch1(string operId, string branchNo, bool isArea, string areaNo, string type)
        {
            var grant = new GrantBranch();
            // Null arguments become empty strings, and a null type becomes "-1", which turns off
            // the trade-type filter.
            var parameters = new List<SqlParameter>
            {
                new SqlParameter("@oper_id", operId ?? string.Empty),
                new SqlParameter("@branch_no", branchNo ?? string.Empty),
                new SqlParameter("@area_no", areaNo ?? string.Empty),
                new SqlParameter("@trade_type", type ?? "-1")
            };
            // Area operators get the branches of areaNo that are linked to them in
            // t_sys_oper_branch; all other operators get only branchNo itself.
            string sql = isArea
                ? "SELECT b.branch_no, b.branch_name FROM t_bd_branch_info b INNER JOIN t_sys_oper_branch g ON g.branch_no = b.branch_no AND g.oper_id = @oper_id WHERE b.area_no = @area_no"
                : "SELECT b.branch_no, b.branch_name FROM t_bd_branch_info b WHERE b.branch_no = @branch_no";
            // This clause is appended to either query. When type is "-1" the OR is true for every
            // row, so no trade-type filter applies.
            sql += " AND (@trade_type = '-1' OR b.trade_type = @trade_type) ORDER BY b.branch_no";
            foreach (DataRow row in DBHelper.GetData(sql, parameters.ToArray()).Rows)
            {
                // Keys and names are trimmed; a repeated branch number overwrites the earlier name
                // instead of throwing.
                grant.Branches[row["branch_no"].ToString().Trim()] = row["branch_name"].ToString().Trim();
            }
            return grant;
        }
    }
}
