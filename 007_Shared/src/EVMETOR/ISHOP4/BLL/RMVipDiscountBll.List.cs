/*
 * Reads and deletes the point discount tiers kept per member type in t_rm_vip_discount, and checks
 * whether a member type uses the discount sale mode. Each method issues one parameterized SQL
 * statement through DBHelper or PagingQuery, and the methods share no state.
 */
using System;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class RMVipDiscountBll
    {
        /// <summary>
        /// 全部积分折扣（带会员类别名称），分页；列3为积分
        /// </summary>
        public PagingBase SelectAll(PagingBase pageModel)
        {
            // The left join keeps discount rows whose member type is missing from t_rm_vip_type;
            // those rows get a null type name. Rows sort by member type, then by point threshold.
            return PagingQuery.Fill(pageModel, "d.vip_type, t.type_name, d.acc_disc, d.acc_num, d.memo",
                "FROM t_rm_vip_discount d LEFT JOIN t_rm_vip_type t ON t.type_id = d.vip_type", "d.vip_type, d.acc_num",
                new[] { "vip_type", "type_name", "acc_disc", "acc_num" });
        }

        /// <summary>
        /// 会员类别的优惠方式（t_rm_vip_type.sale_way）是否折扣：sale_way为1
        /// </summary>
        public bool ExistsVipType(string typeId)
        {
            return Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_vip_type WHERE type_id = @type_id AND sale_way = '1'",
                DBHelper.Param("@type_id", typeId))) > 0;
        }

        /// <summary>
        /// 删除一个会员类别一档积分的折扣
        /// </summary>
        public int Delete(string vipType, decimal accNum)
        {
            // A tier is identified by its member type and point threshold together, so only that
            // one row is removed. Returns the affected row count, which is 0 when nothing matched.
            return DBHelper.ExecuteNonQuery("DELETE FROM t_rm_vip_discount WHERE vip_type = @vip_type AND acc_num = @acc_num",
                DBHelper.Param("@vip_type", vipType), DBHelper.Param("@acc_num", accNum));
        }
    }
}
