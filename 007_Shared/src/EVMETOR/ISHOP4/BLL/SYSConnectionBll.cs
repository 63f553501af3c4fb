/*
 * Deletes one row from t_sys_connection by guid, except the caller's own connection.
 */
using System;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 后台在线连接（t_sys_connection）
    /// </summary>
    public class SYSConnectionBll
    {
        /// <summary>
        /// 删除一个连接（踢出），当前会话本身不删。返回删除行数
        /// </summary>
        public int Delete(string guid, string currentGuid)
        {
            // Null ids become empty strings. When guid equals currentGuid, the guid <> @current
            // test fails and 0 is returned.
            return DBHelper.ExecuteNonQuery("DELETE FROM t_sys_connection WHERE guid = @guid AND guid <> @current",
                DBHelper.Param("@guid", guid ?? string.Empty), DBHelper.Param("@current", currentGuid ?? string.Empty));
        }
    }
}
