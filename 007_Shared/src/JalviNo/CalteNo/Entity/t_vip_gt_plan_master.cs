namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 会员沟通计划单据头
    /// </summary>
    public class t_vip_gt_plan_master
    {
    }
}
