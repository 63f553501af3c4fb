namespace EVMETOR.ISHOP4.BLL
{
    /// <summary>
    /// 系统常量
    /// </summary>
    public static class Const
    {
        /// <summary>
        /// 新商品的默认采购税率（%）
        /// </summary>
        public const decimal GoodsPurchaseTax = 17;

        /// <summary>
        /// 新商品的默认销售税率（%）
        /// </summary>
        public const decimal GoodsSaleTax = 17;
    }
}
