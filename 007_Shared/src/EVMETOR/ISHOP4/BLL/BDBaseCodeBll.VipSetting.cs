/*
 * Switches a code type on or off. Any values other than "1" deletes the type row but leaves its
 * codes in t_bd_base_code.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDBaseCodeBll
    {
        /// <summary>
        /// 会员自定义属性（V1-V9、V0）、特殊日期（d1-d3）的代码类别：启用（values为1）时按名称建立或改名，
        /// 不启用时从代码类别中去掉（其代码留下，再启用时仍在）
        /// </summary>
        public int UpdateCodeType(string typeNo, string values, string name)
        {
            if (values != "1")
            {
                return DBHelper.ExecuteNonQuery("DELETE FROM t_bd_base_code_type WHERE type_no = @type_no", DBHelper.Param("@type_no", typeNo));
            }
            // The update is tried first, so an existing type keeps its row and gets the new name.
            int rows = DBHelper.ExecuteNonQuery("UPDATE t_bd_base_code_type SET type_name = @type_name WHERE type_no = @type_no",
                DBHelper.Param("@type_no", typeNo), DBHelper.Param("@type_name", name));
            // The insert runs only when the update touched zero rows, and its count is returned
            // instead.
            return rows > 0 ? rows : DBHelper.ExecuteNonQuery("INSERT INTO t_bd_base_code_type (type_no, type_name) VALUES (@type_no, @type_name)",
                DBHelper.Param("@type_no", typeNo), DBHelper.Param("@type_name", name));
        }
    }
}
