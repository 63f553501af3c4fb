/*
 * Package plan detail line that exposes only server_no, with no key.
 */
namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 计次套餐方案明细
    /// </summary>
    public class t_rm_vip_packageplan_detail
    {
        public string server_no { get; set; }
    }
}
