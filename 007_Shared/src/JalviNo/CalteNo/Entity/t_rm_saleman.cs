/*
 * Salesperson row keyed by sale_id, mapped through EvmetorDbContext, with status kept as text.
 */
using System.ComponentModel.DataAnnotations;

namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 营业员
    /// </summary>
    public class t_rm_saleman
    {
        [Key]
        public string sale_id { get; set; }
        public string sale_status { get; set; }
    }
}
