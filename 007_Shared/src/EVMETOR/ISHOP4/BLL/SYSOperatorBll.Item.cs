/*
 * Supports data-permission upkeep: counts each operator's grants of one data type, and adds grant
 * rows not already on record.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class SYSOperatorBll
    {
        /// <summary>
        /// 按数据权限管理的操作员（t_sys_operator.data_grant_type为grantType）及其数据类型dataType的已有权限数
        /// </summary>
        public DataTable SelectDataGrants(string grantType, string dataType)
        {
            // A NULL data_grant_type compares as an empty string, so passing "" selects operators
            // with no type set. Operators without grants get grant_count 0.
            return DBHelper.GetData("SELECT o.oper_id, (SELECT COUNT(*) FROM t_sys_oper_data_grant g WHERE g.oper_id = o.oper_id AND g.data_type = @data_type) AS grant_count"
                + " FROM t_sys_operator o WHERE ISNULL(o.data_grant_type, '') = @grant_type ORDER BY o.oper_id",
                DBHelper.Param("@grant_type", grantType), DBHelper.Param("@data_type", dataType));
        }

        /// <summary>
        /// 加操作员的数据权限（已有的同一数据不重复加）
        /// </summary>
        public bool InsertOperatorData(List<t_sys_oper_data_grant> grants)
        {
            // Where is evaluated lazily inside the foreach, so each grant is checked just before
            // it would be inserted. A duplicate later in the same list therefore sees the earlier
            // insert and is skipped.
            foreach (t_sys_oper_data_grant g in grants.Where(g => DBHelper.GetData("SELECT oper_id FROM t_sys_oper_data_grant WHERE oper_id = @oper_id AND data_type = @data_type AND data_no = @data_no",
                DBHelper.Param("@oper_id", g.oper_id), DBHelper.Param("@data_type", g.data_type), DBHelper.Param("@data_no", g.data_no)).Rows.Count == 0))
            {
                ModelSql.Insert("t_sys_oper_data_grant", g);
            }
            // Returns true whatever was inserted, including for an empty list.
            return true;
        }
    }
}
