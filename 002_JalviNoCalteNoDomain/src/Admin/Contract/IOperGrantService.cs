namespace JalviNo.CalteNo.Domain.Admin.Contract
{
    /// <summary>
    /// 操作员权限服务（操作员的门店、菜单及网店权限）；页面加入时按调用补充成员
    /// </summary>
    public partial interface IOperGrantService
    {
    }
}
