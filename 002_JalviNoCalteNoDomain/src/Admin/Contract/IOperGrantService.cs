namespace JalviNo.CalteNo.Domain.Admin.Contract
{
    /// <summary>
    /// 操作员权限服务（操作员的门店、菜单及网店权限）；页面加入时按调用补充成员
    /// </summary>
    public partial interface IOperGrantService
    {
        /// <summary>
        /// 操作员有权限的分店：区域操作员为本区域内授权给他的分店，其他为登录分店；type 为分店经营类型（-1 不限）
        /// </summary>
        GrantBranch GetGrantBranch1(string operId, string branchNo, bool isArea, string areaNo, string type);
    }
}
