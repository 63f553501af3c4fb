/*
 * One operator's data permission row, made of a data type, a data number, a grant flag and a spare
 * field, all strings.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 操作员数据权限（data_type 0类别、1品牌；data_grant 1有权限）
    /// </summary>
    public class t_sys_oper_data_grant
    {
        public string oper_id { get; set; }
        public string data_type { get; set; }
        public string data_no { get; set; }
        public string data_grant { get; set; }
        public string other { get; set; }
    }
}
