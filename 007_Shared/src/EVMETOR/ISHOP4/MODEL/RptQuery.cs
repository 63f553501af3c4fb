/*
 * Plain holder of report query conditions; BeginDate and EndDate are nullable, so either end of
 * the date range can stay unset.
 */
using System;

namespace EVMETOR.ISHOP4.MODEL
{
    /// <summary>
    /// 查询报表的条件（LIKE模式：空为“%”）
    /// </summary>
    public class RptQuery
    {
        public string OperId { get; set; }
        public string BranchNo { get; set; }
        public string TranNo { get; set; }
        public string Description { get; set; }
        public DateTime? BeginDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>单号（操作日志查询时为登录分店）</summary>
        public string SheetNo { get; set; }
    }
}
