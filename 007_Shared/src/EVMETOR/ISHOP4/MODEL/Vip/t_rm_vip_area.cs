/*
 * Links a member card id to an area id; both are strings.
 */
namespace EVMETOR.ISHOP4.MODEL.Vip
{
    /// <summary>
    /// 会员所属区域（订奶业务的配送区域）
    /// </summary>
    public class t_rm_vip_area
    {
        public string vip_card_id { get; set; }
        public string area_id { get; set; }
    }
}
