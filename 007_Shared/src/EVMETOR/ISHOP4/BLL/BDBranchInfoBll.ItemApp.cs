/*
 * Reads one branch's row by calling GetBranchInfoByID, so both methods return the same columns.
 */
using System.Data;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDBranchInfoBll
    {
        /// <summary>
        /// 一个机构的资料（同GetBranchInfoByID）
        /// </summary>
        public DataTable SelectBranch(string branchNo)
        {
            return GetBranchInfoByID(branchNo);
        }
    }
}
