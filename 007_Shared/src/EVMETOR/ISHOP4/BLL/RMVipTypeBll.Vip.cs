/*
 * Reads member levels for the member pages: all levels ordered by type_id, the same list for the
 * points-discount choice, and whether a given type_id exists.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员等级（t_rm_vip_type）：会员页面用到的部分
    /// </summary>
    public partial class RMVipTypeBll
    {
        /// <summary>全部会员等级</summary>
        public DataTable Select()
        {
            return DBHelper.GetData("SELECT type_id, type_name FROM t_rm_vip_type ORDER BY type_id");
        }

        /// <summary>会员等级是否存在</summary>
        /// <summary>
        /// 积分折扣可选的会员类别
        /// </summary>
        public DataTable GetVipTypeAcc()
        {
            // Runs exactly the same query as Select.
            return Select();
        }

        public bool Exists(string typeId)
        {
            // COUNT(*) always returns a number, so Convert.ToInt32 gets a value even when no row
            // matches.
            return System.Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_vip_type WHERE type_id = @type_id", DBHelper.Param("@type_id", typeId))) > 0;
        }
    }
}
