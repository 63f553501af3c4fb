/*
 * Pages the count plan list with type, keyword and branch filters. It also deletes a plan together
 * with its branch and item rows; those child rows are removed only when the plan row itself was
 * deleted.
 */
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 计次方案（t_rm_vip_storedinfo，按方案编号及建立机构）
    /// </summary>
    public partial class RmVipStoredInfoBll
    {
        /// <summary>
        /// 计次方案列表：jcType为计次类型（空为全部）；queryType为"1"时按关键字（编号、名称）查询；
        /// 总部（0000）看全部，门店看本店建立或发往本店的方案；分页
        /// </summary>
        public PagingBase GetPlanByID(string jcType, string orgID, string key, string queryType, PagingBase pageModel,
            string dataGrantBranch, string tradeType, string operId, bool isAreaOper, string areaNo)
        {
            // The key counts only when queryType is "1". Otherwise kw is empty and the keyword
            // filter is off.
            string kw = queryType == "1" ? (key ?? string.Empty) : string.Empty;
            // An empty type means all types. Org 0000 sees every plan; any other branch sees plans
            // it created plus plans listed for it in t_rm_vip_storedinfo_branch. A null orgID
            // becomes empty text and is then compared like any other branch number.
            return PagingQuery.Fill(pageModel, "server_no, server_name, jici_type, branch_no, store_count, store_amt, valid_days, memo, oper_date",
                "FROM t_rm_vip_storedinfo WHERE (@type = '' OR jici_type = @type) AND (@kw = '' OR server_no LIKE '%' + @kw + '%' OR server_name LIKE '%' + @kw + '%')"
                + " AND (@org = '0000' OR branch_no = @org OR server_no IN (SELECT server_no FROM t_rm_vip_storedinfo_branch WHERE branch_no = @org))",
                "server_no", new[] { "server_no", "server_name", "jici_type", "branch_no", "store_count", "store_amt", "valid_days", "memo", "oper_date" },
                DBHelper.Param("@type", jcType ?? string.Empty), DBHelper.Param("@kw", kw), DBHelper.Param("@org", orgID ?? string.Empty));
        }

        /// <summary>
        /// 删除计次方案（连同其适用门店与商品），返回删除的方案行数
        /// </summary>
        public int Delete(string serverNo, string branchNo)
        {
            // ISNULL maps a null branch_no to empty text, so a null or empty branchNo deletes the
            // copy stored with no branch.
            int n = DBHelper.ExecuteNonQuery("DELETE FROM t_rm_vip_storedinfo WHERE server_no = @no AND ISNULL(branch_no, '') = @branch",
                DBHelper.Param("@no", serverNo), DBHelper.Param("@branch", branchNo ?? string.Empty));
            // The child rows are keyed only by server_no, so they are removed for every branch
            // copy that shares this number.
            if (n > 0)
            {
                DBHelper.ExecuteNonQuery("DELETE FROM t_rm_vip_storedinfo_branch WHERE server_no = @no", DBHelper.Param("@no", serverNo));
                DBHelper.ExecuteNonQuery("DELETE FROM t_rm_vip_storedinfo_item WHERE server_no = @no", DBHelper.Param("@no", serverNo));
            }
            return n;
        }
    }
}
