/*
 * Reads roles from t_sys_role: the full list ordered by id, and an existence check for one id.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 角色（t_sys_role）
    /// </summary>
    public partial class SYSRoleBll
    {
        /// <summary>
        /// 全部角色
        /// </summary>
        public DataTable SelectRole()
        {
            return DBHelper.GetData("SELECT role_id, role_name FROM t_sys_role ORDER BY role_id");
        }

        public bool Exists(string roleId)
        {
            // True when at least one row has this role_id.
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_sys_role WHERE role_id = @role", DBHelper.Param("@role", roleId))) > 0;
        }
    }
}
