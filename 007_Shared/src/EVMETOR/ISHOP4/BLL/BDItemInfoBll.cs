/*
 * Renames an item attribute value across every item after the attribute's name changes.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品资料（t_bd_item_info）
    /// </summary>
    public partial class BDItemInfoBll
    {
        /// <summary>
        /// 商品属性proNo（1~9）的名称改动后，把商品的属性值由旧名称改为新名称
        /// </summary>
        public int UpdateProCode(string proNo, string oldName, string newName)
        {
            int no;
            // Only 1 to 9 pass, so the number builds a column name from pro_code1 to pro_code9,
            // e.g. "3" gives pro_code3; anything else returns 0 without a query.
            if (!int.TryParse(proNo, out no) || no < 1 || no > 9)
            {
                return 0;
            }
            return DBHelper.ExecuteNonQuery("UPDATE t_bd_item_info SET pro_code" + no + " = @new_name WHERE pro_code" + no + " = @old_name",
                DBHelper.Param("@new_name", newName), DBHelper.Param("@old_name", oldName));
        }
    }
}
