/*
 * Holds per-branch prices for one item as a flat set of nullable decimals: a price, base and sale
 * prices, a scheme price, five member price levels and eight numbered base prices, with no logic.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 门店商品价格（按店报价）
    /// </summary>
    public class t_pc_branch_price
    {
        public string branch_no { get; set; }
        public string item_no { get; set; }
        /// <summary>
        /// Every price here is nullable, so null marks a price that was never set and is not the
        /// same as 0; nothing in this class picks which field applies.
        /// </summary>
        public decimal? price { get; set; }
        public decimal? base_price { get; set; }
        public decimal? sale_price { get; set; }
        public decimal? scheme_price { get; set; }
        public decimal? vip_price { get; set; }
        public decimal? vip_price2 { get; set; }
        public decimal? vip_price3 { get; set; }
        public decimal? vip_price4 { get; set; }
        public decimal? vip_price5 { get; set; }
        public decimal? base_price1 { get; set; }
        public decimal? base_price2 { get; set; }
        public decimal? base_price3 { get; set; }
        public decimal? base_price4 { get; set; }
        public decimal? base_price5 { get; set; }
        public decimal? base_price6 { get; set; }
        public decimal? base_price7 { get; set; }
        public decimal? base_price8 { get; set; }
    }
}
