/*
 * Detail line for this sheet type, exposing only item_no, with no key.
 */
namespace JalviNo.CalteNo.Entity
{
    /// <summary>
    /// 盘亏调整单明细
    /// </summary>
    public class t_rm_vip_plusdetail
    {
        public string item_no { get; set; }
    }
}
