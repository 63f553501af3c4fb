/*
 * Maps a member type and a points amount to a discount value; the class is serializable and has no
 * logic.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 会员积分折扣
    /// </summary>
    [System.Serializable]
    public class t_rm_vip_discount
    {
        public string vip_type { get; set; }
        public decimal acc_num { get; set; }
        public decimal acc_disc { get; set; }
        public string memo { get; set; }
    }
}
