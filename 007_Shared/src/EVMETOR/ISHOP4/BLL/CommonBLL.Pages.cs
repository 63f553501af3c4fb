/*
 * Reads a system parameter with an empty default, and sets the online-shop status net_flag on
 * local rows, either for a list of codes or as a default for branches.
 */
namespace EVMETOR.ISHOP4.BLL
{
    public static partial class CommonBLL
    {
        /// <summary>
        /// 取系统参数值，不存在时为空串
        /// </summary>
        public static string GetSystemValue(string varId)
        {
            return GetSystemValue(varId, string.Empty);
        }

        /// <summary>
        /// 网店同步后更新本地资料的网店状态net_flag（1上架、2下架）：table的keyColumn在codes（逗号分隔）中的行；
        /// trimCodes为true时各编码去掉首尾空格
        /// </summary>
        public static int UpdateWxdNetFlag(string table, string keyColumn, string codes, string netFlag, bool trimCodes)
        {
            var ps = new System.Collections.Generic.List<System.Data.SqlClient.SqlParameter> { DAL.DBHelper.Param("@net_flag", netFlag) };
            var names = new System.Collections.Generic.List<string>();
            // Empty entries are dropped; e.g. "A, B,,C" with trimCodes set gives @c0=A, @c1=B and
            // @c2=C.
            foreach (string code in (codes ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                names.Add("@c" + names.Count);
                ps.Add(DAL.DBHelper.Param(names[names.Count - 1], trimCodes ? code.Trim() : code));
            }
            // With no codes, no statement is run and 0 rows are reported.
            if (names.Count == 0)
            {
                return 0;
            }
            // table and keyColumn go into the SQL text as given, so they must be real table and
            // column names; the codes stay as parameters.
            return DAL.DBHelper.ExecuteNonQuery("UPDATE " + table + " SET net_flag = @net_flag WHERE " + keyColumn + " IN (" + string.Join(", ", names) + ")", ps.ToArray());
        }

        /// <summary>
        /// 还没有网店状态的门店记为未上架（2）
        /// </summary>
        public static int UpdateWxdDefaultBranchNetFlag()
        {
            // Returns the number of branches that were given the default status.
            return DAL.DBHelper.ExecuteNonQuery("UPDATE t_bd_branch_info SET net_flag = '2' WHERE net_flag IS NULL OR net_flag = ''");
        }
    }
}
