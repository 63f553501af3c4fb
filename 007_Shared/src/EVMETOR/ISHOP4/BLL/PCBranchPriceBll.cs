/*
 * Deletes every branch price row of one branch and returns the row count DBHelper.ExecuteNonQuery
 * reports.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 分店价格（t_pc_branch_price）
    /// </summary>
    public partial class PCBranchPriceBll
    {
        /// <summary>
        /// 删除分店的全部分店价格
        /// </summary>
        public int DeleteAll(string branchNo)
        {
            return DBHelper.ExecuteNonQuery("DELETE FROM t_pc_branch_price WHERE branch_no = @branch", DBHelper.Param("@branch", branchNo));
        }
    }
}
