/*
 * Looks up the licence type a brand references and returns its number and name, trimmed, as a
 * model.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 证照类型（t_bd_licence_type），品牌按licence_type引用
    /// </summary>
    public partial class BDItemLicenceTypeBll
    {
        /// <summary>
        /// 品牌的证照类型（品牌没有证照类型时编号、名称为空串）
        /// </summary>
        public t_bd_licence_type GetLicenceTypeByBrand(string brandNo)
        {
            // The inner join yields no row when the brand is unknown, has no licence type or
            // points to a missing type; each of these gives an empty number and name.
            DataTable dt = DBHelper.GetData("SELECT l.type_no, l.type_name FROM t_bd_item_brand b JOIN t_bd_licence_type l ON l.type_no = b.licence_type WHERE b.item_brand = @item_brand",
                DBHelper.Param("@item_brand", brandNo));
            return dt.Rows.Count == 0 ? new t_bd_licence_type { type_no = string.Empty, type_name = string.Empty }
                : new t_bd_licence_type { type_no = dt.Rows[0]["type_no"].ToString().Trim(), type_name = dt.Rows[0]["type_name"].ToString().Trim() };
        }
    }
}
