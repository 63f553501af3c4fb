/*
 * Member record keyed by card_id rather than card_no; residual_amt is typed as string, so it must
 * be parsed before any arithmetic.
 */
using System.ComponentModel.DataAnnotations;

namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 会员资料
    /// </summary>
    public class t_rm_vip_info
    {
        [Key]
        public string card_id { get; set; }
        public string card_no { get; set; }
        public string card_type { get; set; }
        public string card_status { get; set; }
        public string residual_amt { get; set; }
    }
}
