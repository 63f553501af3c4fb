/*
 * Writes one row to t_sys_operator_log from the given log model.
 */
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public partial class SYSOperatorLogBll
    {
        /// <summary>
        /// 记一条操作日志，返回影响行数
        /// </summary>
        public int Insert(t_sys_operator_log m)
        {
            // Each model field maps to one column in the listed order. No defaults are applied
            // here, so each field value, null included, goes to DBHelper.Param unchanged.
            return DBHelper.ExecuteNonQuery("INSERT INTO t_sys_operator_log (oper_date, oper_id, branch_no, computer_name, trans_no, modify_values, modify_type, description, table_name, memo) " +
                "VALUES (@date, @oper, @branch, @computer, @trans, @values, @type, @desc, @table, @memo)",
                DBHelper.Param("@date", m.oper_date), DBHelper.Param("@oper", m.oper_id), DBHelper.Param("@branch", m.branch_no),
                DBHelper.Param("@computer", m.computer_name), DBHelper.Param("@trans", m.trans_no), DBHelper.Param("@values", m.modify_values),
                DBHelper.Param("@type", m.modify_type), DBHelper.Param("@desc", m.description), DBHelper.Param("@table", m.table_name), DBHelper.Param("@memo", m.memo));
        }
    }
}
