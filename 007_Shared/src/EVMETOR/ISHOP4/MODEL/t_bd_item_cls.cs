/*
 * Plain holder for one product class row; item_flag and display_flag are strings, and comp_rate is
 * nullable, so it may be unset.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 商品类别
    /// </summary>
    public class t_bd_item_cls
    {
        public string item_clsno { get; set; }
        public string item_clsname { get; set; }
        public string cls_parent { get; set; }
        public string item_flag { get; set; }
        public string display_flag { get; set; }
        public decimal? comp_rate { get; set; }
    }
}
