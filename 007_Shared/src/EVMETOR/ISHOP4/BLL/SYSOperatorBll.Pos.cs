/*
 * Loads one operator's row, including the sales staff fields.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 操作员
    /// </summary>
    public partial class SYSOperatorBll
    {
        /// <summary>操作员资料（是否营业员sale_flag及其营业员编号sale_id）；没有此操作员时为null</summary>
        public DataTable SelectOperatorById(string operId)
        {
            DataTable dt = DBHelper.GetData("SELECT oper_id, oper_name, branch_no, sale_flag, sale_id, member_salesperson FROM t_sys_operator WHERE oper_id = @oper", DBHelper.Param("@oper", operId));
            // An empty result becomes null, so callers test for null rather than for a row count.
            return dt.Rows.Count == 0 ? null : dt;
        }
    }
}
