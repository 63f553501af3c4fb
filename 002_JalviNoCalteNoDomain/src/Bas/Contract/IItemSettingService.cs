namespace JalviNo.CalteNo.Domain.Bas.Contract
{
    /// <summary>
    /// 商品档案参数服务
    /// </summary>
    public interface IItemSettingService
    {
        /// <summary>
        /// 联营总部商品淘汰时默认包含子商品（系统参数join_h_item_dieout为1）
        /// </summary>
        bool ItemDieOutDefaultInJoinHeadContainsChild();
    }
}
