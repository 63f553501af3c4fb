/*
 * Links a branch number to a shop id string, with a spare field and a non-nullable operation date.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 门店的考拉考拉shopid（t_sys_branch_shopid）
    /// </summary>
    public class t_sys_branch_shopid
    {
        public string branch_no { get; set; }
        public string shopid { get; set; }
        public string other { get; set; }
        public DateTime oper_date { get; set; }
    }
}
