/*
 * Per-store, per-item setting; item_rate is read as a ratio or an amount depending on dpfm_type,
 * so the number alone does not say which.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 门店按商品的提成设置（t_bd_deduct_item_set）：dpfm_type 0按比例、1按金额
    /// </summary>
    public class t_bd_deduct_item_set
    {
        public string branch_no { get; set; }
        public string item_no { get; set; }
        public string dpfm_type { get; set; }
        public decimal item_rate { get; set; }
        public string memo { get; set; }
    }
}
