/*
 * Runs a paged member search over t_rm_vip_info, joined to branch and member type names. Each
 * fixed condition is switched off by an empty parameter. A scope clause from RMVipInfoBll.VipScope
 * is appended to the conditions. The result is wrapped as derived table q so the page's extra
 * filter can apply to its columns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class RptQueryBll
    {
        /// <summary>
        /// 会员查询：登录者可见的会员（同批量积分奖励），条件branch_no、beginDate/endDate（建档日期）、card_id、card_type、card_no（卡面号或姓名）、
        /// mobile、BranchArea（机构区域），再按过滤条件（FiltrateWhere）过滤，分页
        /// </summary>
        public PagingBase GetVipInfoQuery(PagingBase page, Dictionary<string, string> conds, string loginBranchNo, string vipManageByArea, bool isAreaOper, string cBranchAearNo)
        {
            // A missing key reads as an empty string, which the SQL treats as no filter through
            // the @x = '' OR ... pattern.
            Func<string, string> v = k => conds.ContainsKey(k) ? conds[k] : string.Empty;
            // VipScope receives this list before it is turned into an array for the Fill call, and
            // the same list goes to the paging query.
            var ps = new List<SqlParameter>
            {
                DBHelper.Param("@branch_no", v("branch_no")), DBHelper.Param("@d1", v("beginDate")), DBHelper.Param("@d2", v("endDate")), DBHelper.Param("@card_id", v("card_id")),
                DBHelper.Param("@card_type", v("card_type")), DBHelper.Param("@card_no", v("card_no")), DBHelper.Param("@mobile", v("mobile"))
            };
            // The end date is inclusive because rows are compared below the next day, so a row
            // stamped late on the end day still matches. card_no matches either the card face
            // number or the member name.
            string inner = "SELECT a.*, t.type_name, b.branch_name FROM t_rm_vip_info a LEFT JOIN t_bd_branch_info b ON b.branch_no = a.branch_no LEFT JOIN t_rm_vip_type t ON t.type_id = a.card_type "
                + "WHERE (@branch_no = '' OR a.branch_no = @branch_no) AND (@d1 = '' OR a.oper_date >= CONVERT(datetime, @d1)) AND (@d2 = '' OR a.oper_date < DATEADD(day, 1, CONVERT(datetime, @d2))) "
                + "AND (@card_id = '' OR a.card_id LIKE '%' + @card_id + '%') AND (@card_type = '' OR a.card_type = @card_type) "
                + "AND (@card_no = '' OR a.card_no LIKE '%' + @card_no + '%' OR a.vip_name LIKE '%' + @card_no + '%') AND (@mobile = '' OR a.mobile LIKE '%' + @mobile + '%')"
                + RMVipInfoBll.VipScope(ps, loginBranchNo, vipManageByArea, "", v("IsVipOnly"), v("BranchArea"));
            // FiltrateWhere applies to the outer q, so it may name any column of the inner SELECT,
            // including type_name and branch_name.
            return PagingQuery.Fill(page, "q.*", "FROM (" + inner + ") q" + (string.IsNullOrEmpty(page.FiltrateWhere) ? "" : " WHERE " + page.FiltrateWhere), "q.card_id",
                new[] { "card_id", "card_no", "vip_name", "card_type", "branch_no", "mobile", "acc_num", "oper_date" }, ps.ToArray());
        }
    }
}
