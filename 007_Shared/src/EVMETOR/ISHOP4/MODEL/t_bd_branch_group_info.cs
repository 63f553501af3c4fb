/*
 * Since each row holds one store, a group with several stores repeats group_no and group_name
 * across rows.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 门店分组（一个分组一行一门店）
    /// </summary>
    public class t_bd_branch_group_info
    {
        public string group_no { get; set; }
        public string group_name { get; set; }
        public string branch_no { get; set; }
    }
}
