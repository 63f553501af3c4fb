/*
 * Stock quantity of one item at one branch, with no key declared here.
 */
namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 门店商品库存
    /// </summary>
    public class t_im_branch_stock
    {
        public string branch_no { get; set; }
        public string item_no { get; set; }
        public decimal stock_qty { get; set; }
    }
}
