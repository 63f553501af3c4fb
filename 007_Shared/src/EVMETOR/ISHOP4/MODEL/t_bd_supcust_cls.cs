/*
 * Plain holder for one supplier or customer area row; supcust_flag, S or C, lets both kinds share
 * this shape, and supcust_comp_rate is nullable.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 供应商/客户区域（supcust_flag：S供应商、C客户）
    /// </summary>
    public class t_bd_supcust_cls
    {
        public string supcust_clsno { get; set; }
        public string supcust_clsname { get; set; }
        public string supcust_cls_parent { get; set; }
        public string supcust_display_flag { get; set; }
        public string supcust_flag { get; set; }
        public decimal? supcust_comp_rate { get; set; }
    }
}
