/*
 * Serializable record for one new-product application with the same field names and types as
 * t_bd_item_info, except that it lacks milkstage_no and the three remind amounts and adds status,
 * app_branch_no and approve_flag. Every number and date is nullable, so a column left empty in the
 * application stays null. Flags and codes are strings, compared as text.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 新品申请：门店申请的新商品，审核（approve_flag 1）后转入商品资料
    /// </summary>
    [Serializable]
    public class t_bd_appitem_info
    {
        public string item_no { get; set; }
        public string item_subno { get; set; }
        public string item_name { get; set; }
        public string item_subname { get; set; }
        public string item_rem { get; set; }
        public string item_clsno { get; set; }
        public string item_brand { get; set; }
        public string main_supcust { get; set; }
        public string item_sup_flag { get; set; }
        public decimal? sup_ly_rate { get; set; }
        public string item_supcust { get; set; }
        public string unit_no { get; set; }
        public string item_size { get; set; }
        public string product_area { get; set; }
        public string combine_sta { get; set; }
        public string measure_flag { get; set; }
        public string sale_flag { get; set; }
        public string stock_type { get; set; }
        public string dpfm_type { get; set; }
        public int? po_cycle { get; set; }
        public decimal? valid_days { get; set; }
        public string vip_acc_flag { get; set; }
        public decimal? vip_acc_num { get; set; }
        public decimal? purchase_spec { get; set; }
        /// <summary>
        /// price, sale_price and the vip_price and base_price series are kept as one property per
        /// level rather than a list, so a new level means a new property.
        /// </summary>
        public decimal? price { get; set; }
        public decimal? sale_price { get; set; }
        public decimal? vip_price { get; set; }
        public decimal? vip_price2 { get; set; }
        public decimal? vip_price3 { get; set; }
        public decimal? vip_price4 { get; set; }
        public decimal? vip_price5 { get; set; }
        public decimal? base_price { get; set; }
        public decimal? base_price1 { get; set; }
        public decimal? base_price2 { get; set; }
        public decimal? base_price3 { get; set; }
        public decimal? base_price4 { get; set; }
        public decimal? base_price5 { get; set; }
        public decimal? base_price6 { get; set; }
        public decimal? base_price7 { get; set; }
        public decimal? base_price8 { get; set; }
        public decimal? sale_min_price { get; set; }
        public decimal? scheme_price { get; set; }
        public decimal? return_rate { get; set; }
        public decimal? purchase_tax { get; set; }
        public decimal? sale_tax { get; set; }
        public string change_price { get; set; }
        public string en_dis { get; set; }
        public string en_gift { get; set; }
        public string base_sn_flag { get; set; }
        public string branch_price { get; set; }
        public string item_stock { get; set; }
        public string status { get; set; }
        /// <summary>
        /// Nine string codes; ItemOutDisDal's year and season filters compare pro_code8 and
        /// pro_code9 of the product archive, whose record has the same fields.
        /// </summary>
        public string pro_code1 { get; set; }
        public string pro_code2 { get; set; }
        public string pro_code3 { get; set; }
        public string pro_code4 { get; set; }
        public string pro_code5 { get; set; }
        public string pro_code6 { get; set; }
        public string pro_code7 { get; set; }
        public string pro_code8 { get; set; }
        public string pro_code9 { get; set; }
        public string item_picture { get; set; }
        public string memo { get; set; }
        public string oper_id { get; set; }
        public DateTime? build_date { get; set; }
        public string modify_oper_id { get; set; }
        public DateTime? modify_date { get; set; }
        /// <summary>
        /// app_branch_no and approve_flag are the fields t_bd_item_info does not have; approve_flag
        /// is a string, so the approved value 1 is compared as text.
        /// </summary>
        public string app_branch_no { get; set; }
        public string approve_flag { get; set; }
    }
}
