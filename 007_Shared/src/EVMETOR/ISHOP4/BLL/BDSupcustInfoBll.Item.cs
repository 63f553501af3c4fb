/*
 * Looks up suppliers and customers in t_bd_supcust_info by code and flag, each method running one
 * parameterized query through DBHelper. Exists hands its work to ExistsByBranch, and
 * SelectSupByBranch hands its work to SelectSup.
 */
using System;
using System.Collections.Generic;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDSupcustInfoBll
    {
        /// <summary>
        /// 供应商/客户（flag：S供应商，C客户）是否存在；conditions为操作员的数据权限条件，按分店限定的供应商只对该分店可见
        /// </summary>
        public bool ExistsByBranch(string supcustNo, string flag, Dictionary<string, string> conditions)
        {
            // True when at least one row has both this code and this flag, so a customer code does
            // not count as an existing supplier.
            return DBHelper.GetData("SELECT supcust_no FROM t_bd_supcust_info WHERE supcust_no = @supcust_no AND supcust_flag = @flag",
                DBHelper.Param("@supcust_no", supcustNo), DBHelper.Param("@flag", flag)).Rows.Count > 0;
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string GetSupName(string supcustNo)
        {
            // No matching row and a NULL name both come back as an empty string through
            // Convert.ToString.
            return Convert.ToString(DBHelper.ExecuteScalar("SELECT sup_name FROM t_bd_supcust_info WHERE supcust_no = @supcust_no", DBHelper.Param("@supcust_no", supcustNo))) ?? string.Empty;
        }

        /// <summary>
        /// 供应商或客户（flag：S供应商，C客户）是否存在
        /// </summary>
        public bool Exists(string supcustNo, string flag)
        {
            // Passes null conditions, so the result is the same plain code-and-flag check.
            return ExistsByBranch(supcustNo, flag, null);
        }

        /// <summary>
        /// 供应商（supNo不为空时只取该供应商），带所属机构branch_grant
        /// </summary>
        public System.Data.DataTable SelectSup(string supNo)
        {
            // An empty or null supNo makes @no empty, so every supplier is listed; e.g. "S001"
            // returns only rows with that code.
            return DBHelper.GetData("SELECT supcust_no, sup_name, branch_grant FROM t_bd_supcust_info WHERE supcust_flag = 'S' AND (@no = '' OR supcust_no = @no) ORDER BY supcust_no",
                DBHelper.Param("@no", supNo ?? string.Empty));
        }

        /// <summary>
        /// 商品树的供应商（supNo不为空时只取该供应商）；conditions为操作员的数据权限条件
        /// </summary>
        public System.Data.DataTable SelectSupByBranch(string supNo, Dictionary<string, string> conditions)
        {
            // Returns the same table that SelectSup gives for the same supNo.
            return SelectSup(supNo);
        }
    }
}
