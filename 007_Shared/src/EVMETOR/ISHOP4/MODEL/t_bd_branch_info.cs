/*
 * Plain string holder for one organisation row; trade_type and branch_header are kept as text, so
 * "1" and "0000" are compared as strings.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 机构资料（trade_type 1为加盟店；branch_header为上级分店，总部为0000）
    /// </summary>
    public class t_bd_branch_info
    {
        public string branch_no { get; set; }
        public string branch_name { get; set; }
        public string trade_type { get; set; }
        public string branch_header { get; set; }
    }
}
