/*
 * Plain holder for one commission calculation record; begin_date and end_date are strings, unlike
 * oper_date, so any date comparison on them depends on their text format.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 提成计算记录（t_bd_deduct_condrcd）：计算时的提成参数与日期范围
    /// </summary>
    public class t_bd_deduct_condrcd
    {
        public string deduct_no { get; set; }
        public DateTime oper_date { get; set; }
        public string oper_id { get; set; }
        public string deduct_type { get; set; }
        public string deduct_priority { get; set; }
        public string deduct_specitem { get; set; }
        public string vippriceitem_join { get; set; }
        public string begin_date { get; set; }
        public string end_date { get; set; }
    }
}
