namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 会员沟通计划明细
    /// </summary>
    public class t_vip_gt_plan_detail
    {
    }
}
