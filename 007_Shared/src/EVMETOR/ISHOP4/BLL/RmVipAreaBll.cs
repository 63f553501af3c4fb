/*
 * Stores and reads the area of a member card in t_rm_vip_area. AddOrUpdate combines Exists with
 * either an UPDATE or an INSERT, so callers need not know whether a row is already there.
 */
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL.Vip;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 会员所属区域（t_rm_vip_area）
    /// </summary>
    public class RmVipAreaBll
    {
        public bool Exists(string vipCardId)
        {
            return System.Convert.ToInt32(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM t_rm_vip_area WHERE vip_card_id = @card_id", DBHelper.Param("@card_id", vipCardId))) > 0;
        }

        /// <summary>会员的区域，没有时area_id为null</summary>
        public t_rm_vip_area GetModel(string vipCardId)
        {
            object areaId = DBHelper.ExecuteScalar("SELECT area_id FROM t_rm_vip_area WHERE vip_card_id = @card_id", DBHelper.Param("@card_id", vipCardId));
            // A model is returned even when no row exists. area_id is null when there is no row or
            // the column is null; otherwise it is the trimmed value.
            return new t_rm_vip_area { vip_card_id = vipCardId, area_id = areaId == null || areaId == System.DBNull.Value ? null : areaId.ToString().Trim() };
        }

        public bool Delete(string vipCardId)
        {
            return DBHelper.ExecuteNonQuery("DELETE FROM t_rm_vip_area WHERE vip_card_id = @card_id", DBHelper.Param("@card_id", vipCardId)) > 0;
        }

        /// <summary>有则改、无则增</summary>
        public bool AddOrUpdate(t_rm_vip_area model)
        {
            // A single parameter array serves both statements, because only one of them runs.
            var ps = new[] { DBHelper.Param("@card_id", model.vip_card_id), DBHelper.Param("@area_id", model.area_id) };
            // The existence check and the write are separate statements. The result is true when
            // the UPDATE or INSERT affected at least one row.
            if (Exists(model.vip_card_id))
            {
                return DBHelper.ExecuteNonQuery("UPDATE t_rm_vip_area SET area_id = @area_id WHERE vip_card_id = @card_id", ps) > 0;
            }
            return DBHelper.ExecuteNonQuery("INSERT INTO t_rm_vip_area (vip_card_id, area_id) VALUES (@card_id, @area_id)", ps) > 0;
        }
    }
}
