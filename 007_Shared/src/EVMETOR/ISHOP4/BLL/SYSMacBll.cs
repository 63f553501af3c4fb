/*
 * Lists operators for granting use of one computer. Each row is marked with whether
 * t_sys_mac_grant has a row for that operator and MAC address.
 */
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 电脑（MAC地址）的使用授权（t_sys_mac_grant：哪些操作员可在此电脑登录）
    /// </summary>
    public partial class SYSMacBll
    {
        /// <summary>
        /// 供选择的操作员（编码、姓名按关键字过滤），is_grant为1时已授权在此电脑使用；分页
        /// </summary>
        public PagingBase SelectUsersForMacGrant(PagingBase pageModel, string mac, string key)
        {
            // The MAC condition sits in the join, not the WHERE, so operators without a grant
            // still appear with is_grant '0'. An empty key lists every operator.
            return PagingQuery.Fill(pageModel,
                "o.oper_id, o.oper_name, o.branch_no, CASE WHEN g.oper_id IS NULL THEN '0' ELSE '1' END AS is_grant",
                "FROM t_sys_operator o LEFT JOIN t_sys_mac_grant g ON g.oper_id = o.oper_id AND g.mac_address = @mac " +
                "WHERE @kw = '' OR o.oper_id LIKE '%' + @kw + '%' OR o.oper_name LIKE '%' + @kw + '%'",
                "o.oper_id", new[] { "oper_id", "oper_name", "branch_no" },
                DBHelper.Param("@mac", mac ?? string.Empty), DBHelper.Param("@kw", key ?? string.Empty));
        }
    }
}
