/*
 * Looks up a branch's card-issuing defaults in t_rm_vip_setup, leaving out any row whose card_id
 * is 'default', and maps the first matching row to a model.
 */
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL.Vip;

namespace EVMETOR.ISHOP4.BLL.Vip
{
    public partial class RMVipSetupBll
    {
        /// <summary>门店的默认发卡设置（branch_no的一行），没有时为null</summary>
        public t_rm_vip_setup GetInfoByBranch(string branchNo)
        {
            var dt = DBHelper.GetData("SELECT branch_no, card_type, send_way, oper_id FROM t_rm_vip_setup WHERE branch_no = @branch AND ISNULL(card_id, '') <> 'default'", DBHelper.Param("@branch", branchNo));
            return dt.Rows.Count == 0 ? null : dt.Rows[0].ToModel<t_rm_vip_setup>();
        }
    }
}
