/*
 * Returns a branch's trade_type as text. Convert.ToString turns a missing row or a NULL value into
 * ''.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDBranchInfoBll
    {
        /// <summary>
        /// 机构业态（t_bd_branch_info.trade_type：零售、批发），机构不存在时为空
        /// </summary>
        public string GetTradeType(string branchNo)
        {
            return System.Convert.ToString(DBHelper.ExecuteScalar("SELECT trade_type FROM t_bd_branch_info WHERE branch_no = @branch_no", DBHelper.Param("@branch_no", branchNo)));
        }
    }
}
