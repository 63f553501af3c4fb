/*
 * Holds one member record as a flat set of auto-properties with no logic: card and status strings,
 * balances and points, validity date ranges, contact and profile text, ten annex slots,
 * consumption totals, health fields, and a MombabySpecial list typed from the WEBSERVICE
 * namespace, which stays null until something assigns it. Money and point fields are decimals.
 * Some are nullable and some are not, so the non-nullable ones read 0 when unset and oper_date
 * reads DateTime.MinValue. The class checks no ranges, required fields or date order; any such
 * rule lives in the code that fills and reads it.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 会员资料
    /// </summary>
    public class t_rm_vip_info
    {
        /// <summary>
        /// Card identity and status are plain strings; this class does not check their format or
        /// whether card_id and card_no agree.
        /// </summary>
        public string card_id { get; set; }
        public string card_no { get; set; }
        public string card_type { get; set; }
        public string card_status { get; set; }
        public string branch_no { get; set; }
        public string vip_name { get; set; }
        public string vip_tel { get; set; }
        public string social_id { get; set; }
        public string pass { get; set; }
        public string memo { get; set; }
        /// <summary>
        /// residual_amt is a string, unlike the decimal balances beside it, so any arithmetic on it
        /// needs a parse first, and it is null when unset.
        /// </summary>
        public string residual_amt { get; set; }
        /// <summary>
        /// These five decimals are non-nullable, so an unset value and a real zero both read 0 and
        /// cannot be told apart.
        /// </summary>
        public decimal save_amt { get; set; }
        public decimal now_acc_num { get; set; }
        public decimal acc_num { get; set; }
        public decimal dec_num { get; set; }
        public decimal use_num { get; set; }
        /// <summary>
        /// Both validity ranges are nullable pairs that read null when not given; nothing here
        /// checks that a start date comes before its end date.
        /// </summary>
        public DateTime? vip_start_date { get; set; }
        public DateTime? vip_end_date { get; set; }
        public DateTime? sav_start_date { get; set; }
        public DateTime? sav_end_date { get; set; }
        public string oper_id { get; set; }
        /// <summary>
        /// oper_date is non-nullable, so a new object reads DateTime.MinValue until a real date is
        /// assigned.
        /// </summary>
        public DateTime oper_date { get; set; }
        public string vip_sex { get; set; }
        public string vip_zjm { get; set; }
        public string mobile { get; set; }
        public string vip_email { get; set; }
        public string bth_flag { get; set; }
        public string vip_add1 { get; set; }
        public string vip_zip { get; set; }
        public string father_card { get; set; }
        public string sale_id { get; set; }
        public string sale_name { get; set; }
        public string marriage { get; set; }
        public string homeplace { get; set; }
        public string reg_place { get; set; }
        public string live_place { get; set; }
        public string degree { get; set; }
        public string company { get; set; }
        public string vip_add { get; set; }
        public string duty { get; set; }
        public string salary_level { get; set; }
        public string nation { get; set; }
        public string blood_type { get; set; }
        public string favor { get; set; }
        public string vip_credentials { get; set; }
        public string vip_work { get; set; }
        public string vip_intent { get; set; }
        public string photo { get; set; }
        public string picture_type { get; set; }
        /// <summary>
        /// The ten annex slots are free-form strings with no fixed meaning in this class.
        /// </summary>
        public string annex_property1 { get; set; }
        public string annex_property2 { get; set; }
        public string annex_property3 { get; set; }
        public string annex_property4 { get; set; }
        public string annex_property5 { get; set; }
        public string annex_property6 { get; set; }
        public string annex_property7 { get; set; }
        public string annex_property8 { get; set; }
        public string annex_property9 { get; set; }
        public string annex_property10 { get; set; }
        /// <summary>
        /// These totals and measurements are nullable decimals, so null stays distinct from 0 when
        /// a value was never recorded.
        /// </summary>
        public decimal? vip_tax { get; set; }
        public decimal? vip_creditamt { get; set; }
        public decimal? consum_amt { get; set; }
        public decimal? consum_count { get; set; }
        public decimal? item_amt { get; set; }
        public decimal? height { get; set; }
        public decimal? weight { get; set; }
        public decimal? GWQAmt { get; set; }
        /// <summary>
        /// birthday, the three special dates, modify_date and hz_date are all nullable and read
        /// null when unset.
        /// </summary>
        public DateTime? birthday { get; set; }
        public DateTime? vip_spec_date1 { get; set; }
        public DateTime? vip_spec_date2 { get; set; }
        public DateTime? vip_spec_date3 { get; set; }
        public DateTime? modify_date { get; set; }
        public DateTime? hz_date { get; set; }
        public string branch_name { get; set; }
        public string modify_oper { get; set; }
        public string com_flag { get; set; }
        public string source_card_id { get; set; }
        public string hz_pfwt { get; set; }
        public string hz_memo { get; set; }
        public string hz_zz { get; set; }
        public string hz_qgyy { get; set; }
        public string hz_pffn { get; set; }
        public string hz_gzsx { get; set; }
        public string referrer_id { get; set; }
        public string referrer_name { get; set; }
        public string openid { get; set; }
        public string Type_Name { get; set; }
        // 健康信息（t_rm_vip_health_info）
        public string Entity_type { get; set; }
        /// <summary>
        /// The health fields are all free-text strings, including ones that look numeric; this
        /// class does no parsing or validation on them.
        /// </summary>
        public string Dishn_age { get; set; }
        public string Intro_name { get; set; }
        public string Intro_id { get; set; }
        public string Intro_phone { get; set; }
        public string Hbalc { get; set; }
        public string Lately_case { get; set; }
        public string Hypertension { get; set; }
        public string Hyperlipidemia { get; set; }
        public string Hepatopathy { get; set; }
        public string Glycuresis { get; set; }
        public string Now_pharmacy { get; set; }
        public string Doctor_guide { get; set; }
        public string Diet { get; set; }
        public string Sport { get; set; }
        public string Metabolism { get; set; }
        public string Eye_disease { get; set; }
        public string Vessel_disease { get; set; }
        public string Nerve_disease { get; set; }
        public string Immune { get; set; }
        public string Synthesis { get; set; }
        public string Jl { get; set; }
        public string By_product { get; set; }
        public string Physical_truth { get; set; }
        public string Other_case { get; set; }
        public string Condition_describe { get; set; }
        public string Is_returnvisit { get; set; }
        /// <summary>孕婴特性（t_rm_vip_info_spec_mombaby）</summary>
        public System.Collections.Generic.List<EVMETOR.ISHOP4.WEBSERVICE.t_rm_vip_info_spec_mombaby> MombabySpecial { get; set; }
    }
}
