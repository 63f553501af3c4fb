/*
 * Package plan header keyed by package_planno, carrying approval flag and branch, and mapped
 * through EvmetorDbContext.
 */
using System.ComponentModel.DataAnnotations;

namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 计次套餐方案单据头
    /// </summary>
    public class t_rm_vip_packageplan_master
    {
        [Key]
        public string package_planno { get; set; }
        public string approve_flag { get; set; }
        public string branch_no { get; set; }
    }
}
