/*
 * Looks up the display name of a basic-data record by its number. Only the Branch kind is read
 * from the database, from t_bd_branch_info.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 基础资料的种类（按编号取名称）
    /// </summary>
    public enum BaseType
    {
        /// <summary>机构（t_bd_branch_info）</summary>
        Branch,
        /// <summary>证照类型</summary>
        t_bd_licence_type
    }

    public partial class PubClass
    {
        /// <summary>
        /// 基础资料的名称：机构取t_bd_branch_info的名称；没有此编号（或未建表的种类）时为空串
        /// </summary>
        public static string GetBaseName(string no, BaseType type)
        {
            // A kind other than Branch, or an empty number, returns an empty string without a
            // query.
            if (type != BaseType.Branch || string.IsNullOrEmpty(no))
            {
                return string.Empty;
            }
            DataTable dt = DBHelper.GetData("SELECT branch_name FROM t_bd_branch_info WHERE branch_no = @no", DBHelper.Param("@no", no));
            // When no row exists the result is empty; otherwise the first row's name is trimmed.
            return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString().Trim() : string.Empty;
        }
    }
}
