namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 会员类型（t_rm_vip_type）
    /// </summary>
    public partial class t_rm_vip_type
    {
    }
}
