/*
 * Runs the checks needed before a count plan is changed or deleted: whether this branch may modify
 * it, and whether recharges, packages or other branch copies use its number. Every query goes
 * through Count, which binds both @no and @branch.
 */
using System;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class RmVipStoredBll
    {
        /// <summary>当前机构能否修改、删除计次方案：总部（0000）全部可改，其他机构只改本机构建立的方案</summary>
        public bool CanModify(string serverNo, string loginBranchNo, string tradeType, string operId, bool isAreaOper, string areaNo)
        {
            // Head office returns true without querying. Any other branch needs a plan row with
            // this number under its own branch_no.
            return loginBranchNo == "0000" || Count("SELECT COUNT(*) FROM t_rm_vip_storedinfo WHERE server_no = @no AND branch_no = @branch", serverNo, loginBranchNo) > 0;
        }

        /// <summary>计次方案是否已有计次充值</summary>
        public bool IsJCPlanExist(string serverNo, string branchNo)
        {
            return Count("SELECT COUNT(*) FROM t_rm_vip_stored WHERE server_no = @no", serverNo, null) > 0;
        }

        /// <summary>计次方案是否已被计次套餐或套餐方案使用</summary>
        public bool IsJCPlanLinkJCPackage(string serverNo)
        {
            // Adds the counts from both package detail tables in one scalar query, so a use in
            // either table gives true.
            return Count("SELECT (SELECT COUNT(*) FROM t_rm_vip_package_detail WHERE server_no = @no) + (SELECT COUNT(*) FROM t_rm_vip_packageplan_detail WHERE server_no = @no)", serverNo, null) > 0;
        }

        /// <summary>方案编号是否有多条记录（不同机构建立了同一编号）</summary>
        public bool IsDuplicate(string serverNo)
        {
            // More than one row means the same number exists under several branches.
            return Count("SELECT COUNT(*) FROM t_rm_vip_storedinfo WHERE server_no = @no", serverNo, null) > 1;
        }

        private static int Count(string sql, string serverNo, string branchNo)
        {
            // A null branchNo is sent as DBNull. SQL text without @branch simply ignores that
            // parameter.
            return Convert.ToInt32(DBHelper.ExecuteScalar(sql, DBHelper.Param("@no", serverNo), DBHelper.Param("@branch", (object)branchNo ?? DBNull.Value)));
        }
    }
}
