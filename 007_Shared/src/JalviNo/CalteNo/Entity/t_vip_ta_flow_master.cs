/*
 * Header that exposes only sale_id and declares no key.
 */
namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 会员回访登记单据头
    /// </summary>
    public class t_vip_ta_flow_master
    {
        public string sale_id { get; set; }
    }
}
