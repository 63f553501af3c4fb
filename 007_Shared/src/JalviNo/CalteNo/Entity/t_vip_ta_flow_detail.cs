namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 会员回访登记明细
    /// </summary>
    public class t_vip_ta_flow_detail
    {
    }
}
