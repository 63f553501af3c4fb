/*
 * Looks up an operator's display name by id.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class SYSOperatorBll
    {
        /// <summary>
        /// 操作员姓名；没有此操作员时为空串
        /// </summary>
        public string GetOperatorName(string operId)
        {
            object name = DBHelper.ExecuteScalar("SELECT oper_name FROM t_sys_operator WHERE oper_id = @oper", DBHelper.Param("@oper", operId));
            // A missing operator gives an empty string, and so does a NULL name. A found name is
            // trimmed.
            return name == null ? string.Empty : name.ToString().Trim();
        }
    }
}
