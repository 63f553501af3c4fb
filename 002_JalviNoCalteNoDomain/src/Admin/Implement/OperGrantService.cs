using JalviNo.CalteNo.Domain.Admin.Contract;

namespace JalviNo.CalteNo.Domain.Admin.Implement
{
    /// <summary>
    /// 操作员权限服务
    /// </summary>
    public partial class OperGrantService : IOperGrantService
    {
    }
}
