/*
 * System parameter as a string id/value pair keyed by sys_var_id, read through EvmetorDbContext.
 */
using System.ComponentModel.DataAnnotations;

namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 系统参数
    /// </summary>
    public class t_sys_system
    {
        [Key]
        public string sys_var_id { get; set; }
        public string sys_var_value { get; set; }
    }
}
