namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 会员卡转换单明细
    /// </summary>
    public class t_rm_tend_vip_conver_detail
    {
    }
}
