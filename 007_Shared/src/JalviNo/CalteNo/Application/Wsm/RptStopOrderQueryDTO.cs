namespace JalviNo.CalteNo.Application.Wsm
{
    /// <summary>
    /// 停订货会查询 的报表行（与过期订货会查询同列）
    /// </summary>
    public class RptStopOrderQueryDTO : RptExpiredOrderQueryDTO
    {
    }
}
