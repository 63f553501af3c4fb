/*
 * Queries and updates items for the data check and optimization pages. It lists items filtered by
 * class and brand permissions, finds item numbers that match another item's extra barcode, and
 * fills in missing per-branch price rows.
 */
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 资料检查与优化（FileOptimization）用到的商品查询与修改
    /// </summary>
    public partial class BDItemInfoBll
    {
        /// <summary>
        /// 引号括起、逗号分隔的编码串（'a','b'）还原为逗号分隔的编码，供 dbo.split 参数使用
        /// </summary>
        internal static string UnquoteList(string quoted)
        {
            // The doubled quote is parked on a control character while single quotes are stripped,
            // then restored, so 'a','b' becomes a,b and 'O''K' becomes O'K; null gives an empty
            // string.
            return (quoted ?? string.Empty).Replace("''", "\u0001").Replace("'", string.Empty).Replace("\u0001", "'").Trim();
        }

        /// <summary>
        /// 商品资料；类别、品牌权限不是ALL或空时只取其中（逗号分隔）的类别、品牌；itemNos（'a','b'）不为空时只取这些商品
        /// </summary>
        public DataTable GetItemInfoList(string dataGrantType, string clsGrant, string brandGrant, string itemNos, string itemName)
        {
            string cls = (clsGrant ?? string.Empty).Trim(), brand = (brandGrant ?? string.Empty).Trim();
            // Each filter is skipped in SQL when its parameter is empty, and class or brand is
            // also skipped for ALL in any letter case, so with no item numbers, ALL permissions
            // and no name every item is returned.
            return DBHelper.GetData("SELECT * FROM t_bd_item_info WHERE (@nos = '' OR item_no IN (SELECT col FROM dbo.split(@nos, ',')))"
                + " AND (@cls = '' OR UPPER(@cls) = 'ALL' OR item_clsno IN (SELECT col FROM dbo.split(@cls, ',')))"
                + " AND (@brand = '' OR UPPER(@brand) = 'ALL' OR item_brand IN (SELECT col FROM dbo.split(@brand, ',')))"
                + " AND (@name = '' OR item_name LIKE '%' + @name + '%') ORDER BY item_no",
                DBHelper.Param("@nos", UnquoteList(itemNos)), DBHelper.Param("@cls", cls), DBHelper.Param("@brand", brand), DBHelper.Param("@name", itemName ?? string.Empty));
        }

        /// <summary>
        /// 货号是否与其他商品的附加条码相同
        /// </summary>
        public bool ExistsBarCode(string itemNo)
        {
            return DBHelper.GetData("SELECT item_barcode FROM t_bd_item_barcode WHERE item_barcode = @no AND item_no <> @no", DBHelper.Param("@no", itemNo)).Rows.Count > 0;
        }

        /// <summary>
        /// 为商品补上各分店没有的分店价格（取商品档案的价格）
        /// </summary>
        public void InserBraPrice(string itemNo)
        {
            // Every branch is paired with the item, but only branches without a price row get one,
            // so a second call inserts nothing and an unknown item number inserts nothing.
            DBHelper.ExecuteNonQuery("INSERT INTO t_pc_branch_price (branch_no, item_no, price, sale_price, vip_price)"
                + " SELECT b.branch_no, i.item_no, i.price, i.sale_price, i.vip_price FROM t_bd_item_info i CROSS JOIN t_bd_branch_info b"
                + " WHERE i.item_no = @item_no AND NOT EXISTS (SELECT 1 FROM t_pc_branch_price p WHERE p.item_no = i.item_no AND p.branch_no = b.branch_no)",
                DBHelper.Param("@item_no", itemNo));
        }
    }
}
