/*
 * Three string fields for one area row; the hierarchy is held only through branch_cls_parent.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 分店区域（编码每级两位，branch_cls_parent为上级区域）
    /// </summary>
    public class t_bd_branch_area
    {
        public string branch_clsno { get; set; }
        public string branch_clsname { get; set; }
        public string branch_cls_parent { get; set; }
    }
}
