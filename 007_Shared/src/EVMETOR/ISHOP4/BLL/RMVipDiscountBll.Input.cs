/*
 * Reads and edits member point-discount tiers in t_rm_vip_discount, where a member type and a
 * points value pick one tier. UpdateDiscount finds a tier by its old points value, so the points
 * themselves can be changed.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员积分折扣（t_rm_vip_discount，按会员类别和积分一行）
    /// </summary>
    public partial class RMVipDiscountBll
    {
        /// <summary>
        /// 一个会员类别一档积分的折扣
        /// </summary>
        public DataTable GetSingleRow(string vipType, decimal accNum)
        {
            // acc_num is compared exactly as a decimal, so 100 and 100.5 are different tiers.
            return DBHelper.GetData("SELECT vip_type, acc_num, acc_disc, memo FROM t_rm_vip_discount WHERE vip_type = @vip_type AND acc_num = @acc_num",
                DBHelper.Param("@vip_type", vipType), DBHelper.Param("@acc_num", accNum));
        }

        public bool Exists(string vipType, decimal accNum)
        {
            // True when the member type already has a tier at exactly these points.
            return GetSingleRow(vipType, accNum).Rows.Count > 0;
        }

        public int Insert(t_rm_vip_discount model)
        {
            // Inserts through ModelSql.Insert without checking Exists first.
            return ModelSql.Insert("t_rm_vip_discount", model);
        }

        /// <summary>
        /// 修改一档折扣：oldAccNum为修改前的积分
        /// </summary>
        public int UpdateDiscount(t_rm_vip_discount model, decimal oldAccNum)
        {
            // The WHERE uses oldAccNum, so the SET can move the tier to a new points value.
            // Returns 0 if no tier had the old value.
            return DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_discount SET acc_num = @acc_num, acc_disc = @acc_disc, memo = @memo WHERE vip_type = @vip_type AND acc_num = @old_acc_num",
                DBHelper.Param("@acc_num", model.acc_num), DBHelper.Param("@acc_disc", model.acc_disc), DBHelper.Param("@memo", model.memo ?? string.Empty),
                DBHelper.Param("@vip_type", model.vip_type), DBHelper.Param("@old_acc_num", oldAccNum));
        }
    }
}
