/*
 * Sheet header keyed by sheet_no with only its approval flag, mapped through EvmetorDbContext.
 */
using System.ComponentModel.DataAnnotations;

namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 盘亏调整单单据头
    /// </summary>
    public class t_rm_vip_plusmaster
    {
        [Key]
        public string sheet_no { get; set; }
        public string approve_flag { get; set; }
    }
}
