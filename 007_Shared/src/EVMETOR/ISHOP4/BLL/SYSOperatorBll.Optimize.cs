/*
 * Checks that an operator id exists in t_sys_operator.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class SYSOperatorBll
    {
        /// <summary>
        /// 操作员是否存在
        /// </summary>
        public bool Exists(string operId)
        {
            return DBHelper.GetData("SELECT oper_id FROM t_sys_operator WHERE oper_id = @id", DBHelper.Param("@id", operId)).Rows.Count > 0;
        }
    }
}
