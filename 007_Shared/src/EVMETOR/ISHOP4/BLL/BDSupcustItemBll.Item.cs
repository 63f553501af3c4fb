/*
 * Reads a supplier's sale_way code, and the suppliers offered for an item with their prices, each
 * with one parameterized query.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class BDSupcustItemBll
    {
        /// <summary>
        /// 供应商的经营方式（sale_way）
        /// </summary>
        public string selSupFlag(string supcustNo)
        {
            // Returns the raw sale_way code; an unknown supplier or a NULL code gives an empty
            // string.
            return Convert.ToString(DBHelper.ExecuteScalar("SELECT sale_way FROM t_bd_supcust_info WHERE supcust_no = @supcust_no", DBHelper.Param("@supcust_no", supcustNo))) ?? string.Empty;
        }

        /// <summary>
        /// 商品的供应商及供价（约定价即进价in_price）
        /// </summary>
        public DataTable SelectSupList(string itemNo)
        {
            // in_price is returned under the name appointed_price. The LEFT JOIN keeps
            // item-supplier rows whose supplier record is missing, and their name and sale_way are
            // then NULL.
            return DBHelper.GetData("SELECT s.supcust_no, c.sup_name, c.sale_way, s.in_price AS appointed_price, s.top_price, s.bottom_price, s.last_price"
                + " FROM t_bd_supcust_item s LEFT JOIN t_bd_supcust_info c ON c.supcust_no = s.supcust_no WHERE s.item_no = @item_no ORDER BY s.supcust_no",
                DBHelper.Param("@item_no", itemNo));
        }
    }
}
