/*
 * Lists branches filtered by a number prefix and a list of trade types. Quotes and spaces are
 * stripped from the list, so dbo.split receives plain comma-separated values.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDBranchInfoBll
    {
        /// <summary>
        /// 机构列表（编号、名称、经营类型）：branchNo为编号开头（空为全部），tradeTypes为经营类型列表（如“'0','2','3','8'”，空为全部；没有类型的按0）
        /// </summary>
        public DataTable SelectBranch(string branchNo, string tradeTypes)
        {
            // For example, "'0','2'" becomes "0,2". A NULL trade_type counts as '0', and an empty
            // branchNo matches every branch.
            return DBHelper.GetData("SELECT branch_no, branch_name, trade_type FROM t_bd_branch_info WHERE branch_no LIKE @branch + '%'"
                + " AND (@types = '' OR ISNULL(trade_type, '0') IN (SELECT col FROM dbo.split(@types, ','))) ORDER BY branch_no",
                DBHelper.Param("@branch", branchNo ?? string.Empty), DBHelper.Param("@types", (tradeTypes ?? string.Empty).Replace("'", string.Empty).Replace(" ", string.Empty)));
        }
    }
}
