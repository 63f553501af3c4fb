/*
 * Holds two row-count checks on t_bd_branch_info: one on the number alone and one that also needs
 * trade_type '1'. Any count above zero means true.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDBranchInfoBll
    {
        /// <summary>机构是否存在</summary>
        public bool Exists(string branchNo)
        {
            return System.Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_branch_info WHERE branch_no = @branch", DBHelper.Param("@branch", branchNo))) > 0;
        }

        /// <summary>机构是加盟店（经营类型trade_type为“1”）</summary>
        public bool IsJoinTypeWithBranch(string branchNo)
        {
            return System.Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_bd_branch_info WHERE branch_no = @branch AND trade_type = '1'", DBHelper.Param("@branch", branchNo))) > 0;
        }
    }
}
