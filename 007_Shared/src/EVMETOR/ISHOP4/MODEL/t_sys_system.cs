/*
 * One system parameter held as id, name and value strings; values stay text in this class.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 系统参数
    /// </summary>
    public class t_sys_system
    {
        public string sys_var_id { get; set; }
        public string sys_var_name { get; set; }
        public string sys_var_value { get; set; }
    }
}
