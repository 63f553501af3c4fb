/*
 * Plain holder for one product pushed to the online store. Unlike wxshop_item_info, its prices are
 * non-nullable decimals and operdate a non-nullable DateTime, so unset values read as 0 and
 * DateTime.MinValue rather than null.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 推送到网店的商品（上架、下架）
    /// </summary>
    public class SynchroItemInfo
    {
        public string item_no { get; set; }
        public string item_name { get; set; }
        public string item_subno { get; set; }
        public string type_no { get; set; }
        public string type_name { get; set; }
        public string item_unit { get; set; }
        public string item_spec { get; set; }
        /// <summary>原价</summary>
        public decimal item_oldprice { get; set; }
        /// <summary>会员价</summary>
        public decimal item_mprice { get; set; }
        public decimal item_price { get; set; }
        public string item_spell { get; set; }
        public DateTime operdate { get; set; }
        public string brandno { get; set; }
        /// <summary>图片的完整地址</summary>
        public string pic { get; set; }
        /// <summary>true上架，false下架</summary>
        public bool IsOnStore { get; set; }
    }
}
