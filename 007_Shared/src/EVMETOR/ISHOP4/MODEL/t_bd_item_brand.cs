/*
 * Plain holder for one brand row; comp_rate is nullable and may be unset, and brand_parent and
 * licence_type are stored as strings.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 商品品牌
    /// </summary>
    public class t_bd_item_brand
    {
        public string item_brand { get; set; }
        public string item_brandname { get; set; }
        public string brand_parent { get; set; }
        public decimal? comp_rate { get; set; }
        public string licence_type { get; set; }
    }
}
