namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 订货金额统计表 的报表行
    /// </summary>
    public class RptWholesaleRankingByAmtDTO : WsmRankingRow
    {
        /// <summary>名次</summary>
        public string rank_no { get; set; }
        /// <summary>商品编号</summary>
        public string item_no { get; set; }
        /// <summary>商品名称</summary>
        public string item_name { get; set; }
    }
}
