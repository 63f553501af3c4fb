/*
 * Carries the input that ItemOutDisDal.Where turns into SQL conditions; string properties left
 * unset arrive as null and are treated as empty, meaning no filter.
 */
namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 商品废弃及恢复的请求：树形与查询条件、月数、建档日期和“货号/货号/…”
    /// </summary>
    public class ItemOutRequest
    {
        public string TreeSupNo { get; set; }
        public string TreeBrand { get; set; }
        public string TreeClsNo { get; set; }
        public string TreeYearNo { get; set; }
        public string TreeSeasonId { get; set; }
        public string GridSupNo { get; set; }
        public string GridBrand { get; set; }
        public string GridClsNo { get; set; }
        public string GridYearNo { get; set; }
        public string GridSeasonId { get; set; }
        /// <summary>
        /// Applied only when discarding; recovery ignores it.
        /// </summary>
        public string GridItemNo { get; set; }
        /// <summary>
        /// Zero or less means no sales condition; like BuildDate, it is read only when discarding.
        /// </summary>
        public int Month { get; set; }
        public string BuildDate { get; set; }
        public string ItemNos { get; set; }
    }
}
