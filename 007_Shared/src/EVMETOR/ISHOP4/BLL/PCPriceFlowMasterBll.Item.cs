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
            return DBHelper.GetData("SELECT item_no FROM t_im_branch_stock WHERE item_no = @item_no AND ISNULL(stock_qty, 0) <> 0", DBHelper.Param("@item_no", itemNo)).Rows.Count > 0;
        }
    }
}
