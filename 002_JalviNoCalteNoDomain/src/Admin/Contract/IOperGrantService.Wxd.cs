namespace JalviNo.CalteNo.Domain.Admin.Contract
{
    public partial interface IOperGrantService
    {
        /// <summary>是否只读店（不显示网店上架、下架）</summary>
        bool IsWx3();

        /// <summary>绑定的网店编号（没有绑定为空）</summary>
        string GetWxdShopId();

        /// <summary>是否已绑定网店</summary>
        bool IsWxdEnabled { get; }

        /// <summary>网店接口地址</summary>
        string GetWxdApiDomain();

        /// <summary>网店管理页面地址</summary>
        string GetWxdMenuDomain();

        /// <summary>进入网店管理页面的令牌</summary>
        string GetWxdToken(bool refresh, string operId = null);
    }
}
