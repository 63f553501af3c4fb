/*
 * Lists the marketing groups a member card belongs to by joining its group detail rows to the
 * group table, ordered by group number.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员营销方案：会员资料页用到的部分
    /// </summary>
    public partial class RmVipMkPlanBll
    {
        /// <summary>会员所在的营销分组（t_rm_vip_group）</summary>
        public DataTable GetVipMarketingGroupsOldData(string cardId)
        {
            return DBHelper.GetData("SELECT g.group_no, g.group_name, g.brief_desc FROM t_rm_vip_group_detail d JOIN t_rm_vip_group g ON g.group_no = d.group_no "
                + "WHERE d.card_id = @card_id ORDER BY g.group_no", DBHelper.Param("@card_id", cardId));
        }
    }
}
