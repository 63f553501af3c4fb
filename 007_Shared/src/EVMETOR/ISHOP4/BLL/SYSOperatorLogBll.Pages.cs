/*
 * Deletes one operator log entry by flow id.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class SYSOperatorLogBll
    {
        /// <summary>
        /// 删除一条操作日志，返回影响行数
        /// </summary>
        public int Delete(decimal flowId)
        {
            // The decimal id is cast to int, which drops any fraction: 12.7 becomes 12.
            return DBHelper.ExecuteNonQuery("DELETE FROM t_sys_operator_log WHERE flow_id = @flow_id", DBHelper.Param("@flow_id", (int)flowId));
        }
    }
}
