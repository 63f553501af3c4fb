/*
 * Reads and edits the POS function keys of the shared layout, the t_rm_function rows whose
 * branch_no is empty. Exists lets a caller check a key conflict before Update writes the new key.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.WEBSERVICE;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// POS功能键（t_rm_function，branch_no为空的通用布局）
    /// </summary>
    public class RMFunCodeBll
    {
        /// <summary>
        /// 功能键列表，分页
        /// </summary>
        public PagingBase GetAllCode(PagingBase pageModel)
        {
            // Only the shared rows (branch_no = '') are listed, sorted by func_id.
            return PagingQuery.Fill(pageModel, "func_id, func_name, func_udname, pos_key, memo", "FROM t_rm_function WHERE branch_no = ''",
                "func_id", new[] { "func_id", "func_name", "func_udname", "pos_key" });
        }

        /// <summary>
        /// 键值已被其他功能使用时返回该功能名称，否则为空串
        /// </summary>
        public string Exists(string funcId, string posKey)
        {
            // The function itself is excluded, so keeping its own key isn't a conflict. TOP 1
            // returns just one conflicting function even when several share the key.
            object name = DBHelper.ExecuteScalar("SELECT TOP 1 func_name FROM t_rm_function WHERE branch_no = '' AND pos_key = @pos_key AND func_id <> @func_id",
                DBHelper.Param("@pos_key", posKey), DBHelper.Param("@func_id", funcId));
            // Both no row and a NULL name give an empty string, which means "no conflict".
            return name == null || name == DBNull.Value ? string.Empty : name.ToString().Trim();
        }

        /// <summary>
        /// 修改功能的POS键值
        /// </summary>
        public int Update(t_rm_function model)
        {
            // A null pos_key is saved as an empty string, clearing the key. Returns 0 if funcId
            // isn't in the shared layout.
            return DBHelper.ExecuteNonQuery("UPDATE t_rm_function SET pos_key = @pos_key WHERE branch_no = '' AND func_id = @func_id",
                DBHelper.Param("@pos_key", model.pos_key ?? string.Empty), DBHelper.Param("@func_id", model.func_id));
        }

        /// <summary>
        /// 一个功能的资料
        /// </summary>
        public DataTable Select(string funcId)
        {
            // Zero rows means funcId is not in the shared layout.
            return DBHelper.GetData("SELECT func_id, func_name, func_udname, pos_key FROM t_rm_function WHERE branch_no = '' AND func_id = @func_id",
                DBHelper.Param("@func_id", funcId));
        }
    }
}
