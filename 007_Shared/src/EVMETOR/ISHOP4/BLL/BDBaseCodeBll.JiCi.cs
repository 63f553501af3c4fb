/*
 * Reads the single code-type row whose type_no is the fixed 'JC', with the name in column 0 and
 * the number in column 1.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDBaseCodeBll
    {
        /// <summary>
        /// 计次类型的代码类别（t_bd_base_code_type的JC）：列0类别名称，列1类别编码
        /// </summary>
        public DataTable GetJCCode()
        {
            return DBHelper.GetData("SELECT type_name, type_no FROM t_bd_base_code_type WHERE type_no = 'JC'");
        }
    }
}
