namespace JalviNo.CalteNo.Common.ThirdParty.OnlineStatistics.Entities
{
    /// <summary>
    /// 在线统计的客户产品信息
    /// </summary>
    public class CustomerProductInfo
    {
    }
}
