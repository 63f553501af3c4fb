/*
 * Reads one branch's number, name, area, trade type and isviponly, with the last column renamed
 * IsVipOnly. An unknown number gives an empty table.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 门店资料
    /// </summary>
    public partial class BDBranchInfoBll
    {
        /// <summary>门店资料（是否启用身份证维护IsVipOnly、区域branch_clsno、经营类型trade_type）</summary>
        public DataTable SelectBranchByBranchNo(string branchNo)
        {
            return DBHelper.GetData("SELECT branch_no, branch_name, branch_clsno, isviponly AS IsVipOnly, trade_type FROM t_bd_branch_info WHERE branch_no = @branch",
                DBHelper.Param("@branch", branchNo));
        }
    }
}
