/*
 * Passes the combined-item sale flag update straight to ItemOutDal, using a new instance for each
 * call and returning its count unchanged.
 */
using EVMETOR.ISHOP4.DAL;

namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 商品淘汰、停售、停购与恢复
    /// </summary>
    public partial class ItemOutBll
    {
        /// <summary>
        /// 见ItemOutDal.UpdateCombineItemSaleFlag
        /// </summary>
        public int UpdateCombineItemSaleFlag(string branchNo, string itemNos, string saleFlag, string type)
        {
            return new ItemOutDal().UpdateCombineItemSaleFlag(branchNo, itemNos, saleFlag, type);
        }
    }
}
