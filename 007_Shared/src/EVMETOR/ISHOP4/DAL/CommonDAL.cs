/*
 * Reads a branch's is_sup_visible flag and returns it trimmed.
 */
using System.Data;

namespace EVMETOR.ISHOP4.DAL
{
    /// <summary>
    /// 公共数据访问
    /// </summary>
    public static partial class CommonDAL
    {
        /// <summary>
        /// 分店的“供应商可见”标志（t_bd_branch_info.is_sup_visible，0-不可见）；分店不存在时为空串
        /// </summary>
        public static string GetIsSupVisible(string branchNo)
        {
            // A null branch number is looked up as an empty string.
            DataTable dt = DBHelper.GetData("SELECT is_sup_visible FROM t_bd_branch_info WHERE branch_no = @branch_no", DBHelper.Param("@branch_no", branchNo ?? string.Empty));
            // DBNull.ToString() gives an empty string, so a NULL flag and a missing branch return
            // the same value.
            return dt.Rows.Count == 0 ? string.Empty : dt.Rows[0]["is_sup_visible"].ToString().Trim();
        }
    }
}
