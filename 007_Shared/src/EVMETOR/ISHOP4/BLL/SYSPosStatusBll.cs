/*
 * Manages the best-seller list in t_rm_goodsale_item. GetGoodSaleItems reads the saved list, and
 * GetCXItem proposes items by recent sales in the same column shape. SaveCXItem clears the table
 * and rewrites it from such a DataTable, numbering rows in order.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 前台设置：畅销商品（t_rm_goodsale_item）
    /// </summary>
    public class SYSPosStatusBll
    {
        /// <summary>
        /// rownumber is an empty placeholder, so saved and proposed lists share one shape.
        /// </summary>
        private const string ItemColumns = "'' AS rownumber, g.item_no, i.item_name, g.memo, g.adver_content, g.branch_list";

        /// <summary>
        /// 已设置的畅销商品
        /// </summary>
        public DataTable GetGoodSaleItems()
        {
            return DBHelper.GetData("SELECT " + ItemColumns + " FROM t_rm_goodsale_item g LEFT JOIN t_bd_item_info i ON i.item_no = g.item_no ORDER BY g.sort_no");
        }

        /// <summary>
        /// 近day天销售金额前top的商品（列同GetGoodSaleItems）
        /// </summary>
        public DataTable GetCXItem(int day, int top)
        {
            // The window starts at midnight day days back: with day 7 it counts sales from the
            // start of the seventh day before today. Items are ranked by total sale_money, and
            // memo, advert and branch list come back empty.
            return DBHelper.GetData("SELECT TOP (@top) '' AS rownumber, s.item_no, i.item_name, '' AS memo, '' AS adver_content, '' AS branch_list FROM t_rm_saleflow s "
                + "LEFT JOIN t_bd_item_info i ON i.item_no = s.item_no WHERE s.oper_date >= @from GROUP BY s.item_no, i.item_name ORDER BY SUM(s.sale_money) DESC",
                DBHelper.Param("@top", top), DBHelper.Param("@from", DateTime.Today.AddDays(-day)));
        }

        /// <summary>
        /// 以表中各行（有商品编码的）替换已设置的畅销商品
        /// </summary>
        public void SaveCXItem(DataTable dt)
        {
            // The old list is cleared first, so saving an empty table leaves no best sellers.
            DeleteCXItem();
            // sort_no counts saved rows only: rows with item numbers A, blank, B get 1 and 2.
            int sort = 0;
            foreach (DataRow dr in dt.Rows)
            {
                string itemNo = Convert.ToString(dr["item_no"]).Trim();
                if (itemNo.Length == 0)
                {
                    continue;
                }
                // Column values are read with Convert.ToString, so DBNull is stored as an empty
                // string.
                DBHelper.ExecuteNonQuery("INSERT INTO t_rm_goodsale_item (item_no, memo, adver_content, branch_list, sort_no) VALUES (@item_no, @memo, @adver, @branches, @sort)",
                    DBHelper.Param("@item_no", itemNo), DBHelper.Param("@memo", Convert.ToString(dr["memo"])),
                    DBHelper.Param("@adver", Convert.ToString(dr["adver_content"])), DBHelper.Param("@branches", Convert.ToString(dr["branch_list"])), DBHelper.Param("@sort", ++sort));
            }
        }

        /// <summary>
        /// 清空畅销商品
        /// </summary>
        public int DeleteCXItem()
        {
            return DBHelper.ExecuteNonQuery("DELETE FROM t_rm_goodsale_item");
        }
    }
}
