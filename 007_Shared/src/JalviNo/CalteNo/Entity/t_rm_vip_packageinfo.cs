/*
 * Count-based package header keyed by package_no, carrying approval flag and branch, mapped
 * through EvmetorDbContext.
 */
using System.ComponentModel.DataAnnotations;

namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 计次套餐
    /// </summary>
    public class t_rm_vip_packageinfo
    {
        [Key]
        public string package_no { get; set; }
        public string approve_flag { get; set; }
        public string branch_no { get; set; }
    }
}
