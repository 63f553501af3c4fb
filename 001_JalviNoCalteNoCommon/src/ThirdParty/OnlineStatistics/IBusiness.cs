using JalviNo.CalteNo.Common.ThirdParty.OnlineStatistics.Entities;

namespace JalviNo.CalteNo.Common.ThirdParty.OnlineStatistics
{
    /// <summary>
    /// 在线统计第三方服务
    /// </summary>
    public interface IBusiness
    {
        /// <summary>
        /// 客户端登录注册
        /// </summary>
        /// <returns>True：操作成功，False：操作失败</returns>
        bool LoginStatistics(CustomerProductInfo t);
    }
}
