/*
 * Plain holder for one supplier or customer; all six fields are strings, including the phone
 * numbers, so leading zeros are kept.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 供应商/客户资料
    /// </summary>
    public class t_bd_supcust_info
    {
        public string supcust_no { get; set; }
        public string sup_name { get; set; }
        public string supcust_clsno { get; set; }
        public string mobile { get; set; }
        public string sup_tel { get; set; }
        public string branch_grant { get; set; }
    }
}
