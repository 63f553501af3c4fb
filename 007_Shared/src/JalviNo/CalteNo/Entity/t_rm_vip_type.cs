/*
 * Member type keyed by type_id; acc_flag and saving_flag are kept as strings, not booleans.
 */
using System.ComponentModel.DataAnnotations;

namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 会员类型
    /// </summary>
    public class t_rm_vip_type
    {
        [Key]
        public string type_id { get; set; }
        public string acc_flag { get; set; }
        public string saving_flag { get; set; }
    }
}
