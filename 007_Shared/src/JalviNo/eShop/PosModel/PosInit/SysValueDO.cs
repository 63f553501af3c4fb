/*
 * One system parameter as an id and value pair, both strings.
 */
namespace JalviNo.eShop.PosModel.PosInit
{
    /// <summary>
    /// 系统参数（t_sys_system）的编号与值
    /// </summary>
    public class SysValueDO
    {
        public string sys_var_id { get; set; }
        public string sys_var_value { get; set; }
    }
}
