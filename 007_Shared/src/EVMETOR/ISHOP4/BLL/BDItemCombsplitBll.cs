/*
 * Answers yes/no and first-match questions about an item's role in combination and split
 * relations, and about pending business that blocks changes to it. Every public method passes one
 * SQL text with a single @item_no parameter either to Any, which tests whether rows come back, or
 * to First, which takes the first column of the first row, trimmed.
 */
using System;
using System.Data;
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 组合/拆零商品的组件（t_bd_item_combsplit：comb_item_no为组合商品，item_no为组件）
    /// </summary>
    public partial class BDItemCombsplitBll
    {
        /// <summary>
        /// True when the query returns at least one row.
        /// </summary>
        private static bool Any(string sql, string itemNo)
        {
            return DBHelper.GetData(sql, DBHelper.Param("@item_no", itemNo)).Rows.Count > 0;
        }

        private static string First(string sql, string itemNo)
        {
            DataTable dt = DBHelper.GetData(sql, DBHelper.Param("@item_no", itemNo));
            // No row gives an empty string, which stands for not found; when several rows match,
            // only the first returned is used, in no set order.
            return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString().Trim() : string.Empty;
        }

        /// <summary>
        /// 以该商品为组件的组合商品货号（不是组件时为空串）
        /// </summary>
        public string itemCombExists(string itemNo)
        {
            return First("SELECT comb_item_no FROM t_bd_item_combsplit WHERE item_no = @item_no", itemNo);
        }

        /// <summary>
        /// 以该商品为组件的自动加工（商品类型P）商品货号
        /// </summary>
        public string itemCombExistsByAutoProcess(string itemNo)
        {
            // The join on comb_item_no keeps only parents whose combine_sta is P, so components of
            // other kinds of combination give an empty string.
            return First("SELECT c.comb_item_no FROM t_bd_item_combsplit c JOIN t_bd_item_info i ON i.item_no = c.comb_item_no WHERE c.item_no = @item_no AND i.combine_sta = 'P'", itemNo);
        }

        /// <summary>
        /// 自动转货商品（商品类型4）的成分商品货号
        /// </summary>
        public string GetCombItemNo(string itemNo)
        {
            // The direction is the reverse of itemCombExists: here itemNo is the parent, and its
            // first component comes back only when the parent's combine_sta is 4.
            return First("SELECT c.item_no FROM t_bd_item_combsplit c JOIN t_bd_item_info i ON i.item_no = c.comb_item_no WHERE c.comb_item_no = @item_no AND i.combine_sta = '4'", itemNo);
        }

        /// <summary>
        /// 商品有无组件
        /// </summary>
        public bool itemNumExists(string itemNo)
        {
            return Any("SELECT item_no FROM t_bd_item_combsplit WHERE comb_item_no = @item_no", itemNo);
        }

        /// <summary>
        /// 商品是否在未审核的盘点单中
        /// </summary>
        public bool SearchInventory(string itemNo)
        {
            // A count sheet counts as unapproved when approve_flag is NULL or '0'.
            return Any("SELECT d.item_no FROM t_im_sheet_detail d JOIN t_im_check_master m ON m.sheet_no = d.sheet_no WHERE d.item_no = @item_no AND ISNULL(m.approve_flag, '0') = '0'", itemNo);
        }

        /// <summary>
        /// 商品是否有未取完的寄存
        /// </summary>
        public bool SearchTendLuggage(string itemNo)
        {
            return Any("SELECT item_no FROM t_rm_tend_luggage_info WHERE item_no = @item_no AND ISNULL(com_flag, '0') = '0'", itemNo);
        }

        /// <summary>
        /// 批次商品是否已发生业务（有非0批次号的批次记录）
        /// </summary>
        public bool ItemPBizNum(string itemNo)
        {
            // Rows with batch number '0' are ignored, so only real batches count as business.
            return Any("SELECT item_no FROM t_im_barcode_stock WHERE item_no = @item_no AND item_barcode <> '0'", itemNo);
        }

        /// <summary>
        /// 批次库存是否不为0
        /// </summary>
        public bool itemPStockNum(string itemNo)
        {
            // NULL stock counts as zero, so only a real nonzero quantity, positive or negative,
            // makes this true.
            return Any("SELECT item_no FROM t_im_barcode_stock WHERE item_no = @item_no AND ISNULL(stock_qty, 0) <> 0", itemNo);
        }
    }
}
