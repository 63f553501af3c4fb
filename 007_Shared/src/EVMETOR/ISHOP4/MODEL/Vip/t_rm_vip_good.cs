/*
 * Serializable record of one gift in the points exchange; vg_type is text, so its codes 0 and 1
 * are compared as strings, and flow_id is a decimal rather than an integer type.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 会员礼品（积分兑换的商品或礼券）
    /// </summary>
    [Serializable]
    public class t_rm_vip_good
    {
        public decimal flow_id { get; set; }
        /// <summary>商品编码或券编码</summary>
        public string item_no { get; set; }
        /// <summary>礼品类型：0商品，1礼券</summary>
        public string vg_type { get; set; }
        /// <summary>礼品数量</summary>
        public int vg_num { get; set; }
        /// <summary>每个会员限领数量（空为不限）</summary>
        public int? vip_limit_qty { get; set; }
        /// <summary>兑换所需积分</summary>
        public decimal vg_vip_num { get; set; }
        /// <summary>兑换另付现金</summary>
        public decimal vg_vip_cash { get; set; }
        /// <summary>
        /// vg_bdate and vg_edate are non-nullable, so an unset validity period reads
        /// DateTime.MinValue instead of null.
        /// </summary>
        public DateTime vg_bdate { get; set; }
        public DateTime vg_edate { get; set; }
        /// <summary>适用分店（ALL为所有分店）</summary>
        public string branch_no { get; set; }
        /// <summary>设置礼品的登录分店</summary>
        public string branch_flag { get; set; }
    }
}
