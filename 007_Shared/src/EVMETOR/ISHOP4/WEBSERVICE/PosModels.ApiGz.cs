/*
 * Serializable record of one member gift being collected: the gift row id, the collecting operator
 * and branch, and the sale flow number.
 */
using System;

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// 会员赠品（t_rm_vip_gift_goods）的领取：哪条赠品、谁在哪个门店、哪张小票领的
    /// </summary>
    [Serializable]
    public class t_rm_giftgoodsvip
    {
        public int flow_id { get; set; }
        public string get_oper { get; set; }
        public string get_branch { get; set; }
        public string flow_no { get; set; }
    }
}
