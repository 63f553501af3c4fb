/*
 * Adds the approval check and the deletion for new-item applications, both matching rows by
 * item_no only.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 新品申请列表：是否已审核、删除申请
    /// </summary>
    public partial class BDAppitemInfoBll
    {
        /// <summary>
        /// 申请是否已审核（approve_flag 1）
        /// </summary>
        public bool GetApprove(string itemNo)
        {
            return DBHelper.GetData("SELECT 1 FROM t_bd_appitem_info WHERE item_no = @item_no AND approve_flag = '1'", DBHelper.Param("@item_no", itemNo)).Rows.Count > 0;
        }

        /// <summary>
        /// 删除新品申请，返回删除的行数
        /// </summary>
        public int Del(string itemNo)
        {
            // Deletes every row with this item_no, approved or not; a result of 0 means nothing
            // matched.
            return DBHelper.ExecuteNonQuery("DELETE FROM t_bd_appitem_info WHERE item_no = @item_no", DBHelper.Param("@item_no", itemNo));
        }
    }
}
