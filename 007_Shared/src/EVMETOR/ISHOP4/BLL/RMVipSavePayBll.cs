/*
 * Reads and replaces the pay rates of a member level. Each rate row is keyed by a category number
 * (set_type C) or a brand number (set_type B). The shared query names each row from whichever
 * table its set_type selects.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 储值付款比例（t_rm_vip_savepay：会员等级按商品类别C或品牌B设付款比例）
    /// </summary>
    public partial class RMVipSavePayBll
    {
        /// <summary>
        /// Each LEFT JOIN also tests set_type, so a row joins only its own table. type_name is null
        /// when the code has no match there.
        /// </summary>
        private const string Sql = "SELECT p.set_type, p.type_no, CASE WHEN p.set_type = 'C' THEN c.item_clsname ELSE b.item_brandname END AS type_name, p.pay_rate"
            + " FROM t_rm_vip_savepay p LEFT JOIN t_bd_item_cls c ON p.set_type = 'C' AND c.item_clsno = p.type_no"
            + " LEFT JOIN t_bd_item_brand b ON p.set_type = 'B' AND b.item_brand = p.type_no WHERE p.vip_type = @vip_type";

        /// <summary>会员等级的付款比例（全部设置类型）</summary>
        public DataTable Select(string vipType)
        {
            return DBHelper.GetData(Sql + " ORDER BY p.type_no", DBHelper.Param("@vip_type", vipType));
        }

        /// <summary>会员等级某设置类型（C类别、B品牌）的付款比例</summary>
        public DataTable Select(string vipType, string setType)
        {
            // Adds the set-type filter to the shared query, so the result holds only category rows
            // or only brand rows.
            return DBHelper.GetData(Sql + " AND p.set_type = @set_type ORDER BY p.type_no", DBHelper.Param("@vip_type", vipType), DBHelper.Param("@set_type", setType));
        }

        /// <summary>以dt（type_no、pay_rate）替换会员等级的付款比例，返回删除与写入的行数</summary>
        public int Insert(string vipType, string setType, DataTable dt)
        {
            // The DELETE removes every row of the level, whatever its set type, and each row of dt
            // is then inserted with setType. n adds deleted and inserted rows: 3 deleted and 2
            // inserted gives 5.
            int n = DBHelper.ExecuteNonQuery("DELETE FROM t_rm_vip_savepay WHERE vip_type = @vip_type", DBHelper.Param("@vip_type", vipType));
            foreach (DataRow row in dt.Rows)
            {
                n += DBHelper.ExecuteNonQuery("INSERT INTO t_rm_vip_savepay (vip_type, set_type, type_no, pay_rate) VALUES (@vip_type, @set_type, @type_no, @pay_rate)",
                    DBHelper.Param("@vip_type", vipType), DBHelper.Param("@set_type", setType), DBHelper.Param("@type_no", row["type_no"]), DBHelper.Param("@pay_rate", row["pay_rate"]));
            }
            return n;
        }
    }
}
