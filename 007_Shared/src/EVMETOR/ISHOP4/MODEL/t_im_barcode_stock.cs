/*
 * Carries one stock row per branch, item and batch barcode, with a nullable quantity and nullable
 * produce and valid dates, and has no logic of its own.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 批次商品库存（商品在门店按批次条码的库存）
    /// </summary>
    public class t_im_barcode_stock
    {
        public string branch_no { get; set; }
        public string item_no { get; set; }
        public string item_barcode { get; set; }
        public decimal? stock_qty { get; set; }
        public DateTime? produce_date { get; set; }
        public DateTime? valid_date { get; set; }
    }
}
