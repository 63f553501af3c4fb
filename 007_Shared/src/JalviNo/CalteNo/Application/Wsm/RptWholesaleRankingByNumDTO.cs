namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 订货数量统计表 的报表行（与订货金额统计表同列）
    /// </summary>
    public class RptWholesaleRankingByNumDTO : RptWholesaleRankingByAmtDTO
    {
    }
}
