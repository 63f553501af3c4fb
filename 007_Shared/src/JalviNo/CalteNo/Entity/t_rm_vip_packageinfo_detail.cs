/*
 * Package detail line that exposes only server_no and declares no key.
 */
namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 计次套餐明细
    /// </summary>
    public class t_rm_vip_packageinfo_detail
    {
        public string server_no { get; set; }
    }
}
