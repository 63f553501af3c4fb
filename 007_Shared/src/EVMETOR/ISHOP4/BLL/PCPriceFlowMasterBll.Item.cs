/*
 * Answers stock questions for price changes: whether an item has nonzero stock in any branch, and
 * its total stock in one branch.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class PCPriceFlowMasterBll
    {
        /// <summary>
        /// 商品在任一门店的库存是否不为0
        /// </summary>
        public bool ExistStockQty(string itemNo)
        {
            // ISNULL makes a NULL stock_qty count as zero stock.
            return DBHelper.GetData("SELECT item_no FROM t_im_branch_stock WHERE item_no = @item_no AND ISNULL(stock_qty, 0) <> 0", DBHelper.Param("@item_no", itemNo)).Rows.Count > 0;
        }

        /// <summary>
        /// 商品在门店的库存数量
        /// </summary>
        public decimal GetStockQty(string itemNo, string branchNo)
        {
            object qty = DBHelper.ExecuteScalar("SELECT SUM(stock_qty) FROM t_im_branch_stock WHERE item_no = @item_no AND branch_no = @branch_no",
                DBHelper.Param("@item_no", itemNo), DBHelper.Param("@branch_no", branchNo));
            // SUM over no rows gives NULL, so an item with no stock record in the branch reads as
            // 0.
            return qty == null || qty == System.DBNull.Value ? 0 : System.Convert.ToDecimal(qty);
        }
    }
}
