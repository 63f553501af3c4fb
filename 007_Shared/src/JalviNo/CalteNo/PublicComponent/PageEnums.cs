/*
 * Enumerations shared by pages: column format kinds, the edit state of a sheet, and price-right
 * kinds. Several names are aliases with the same value, so they compare equal and a switch cannot
 * list both.
 */
namespace JalviNo.CalteNo.PublicComponent
{
    /// <summary>
    /// 表格列的统一格式化类型（格式串取自登录上下文：数量、金额、单价、比率、日期）
    /// </summary>
    public enum GlobalFormatType
    {
        /// <summary>
        /// None is 0, the default of an unset field; the members that follow count upward from 1 in
        /// order.
        /// </summary>
        None = 0,
        /// <summary>不格式化的文本列</summary>
        DataTextFormat,
        SettingFormat, SettingFormat2,
        Amount, Money, Cash, GlobalAmt, GlobalMoney, GlobalSales, MoneyFormat, MoneyFormatDouble,
        Number, Num, NumFormat, NumFormatAddZero, Qty, Quantity, Dec, Decimal,
        Dec1, Dec2, Dec3, Dec4, Decimal2, Decimal3, Decimal4, Decimal6, Number1, Number2, Number3,
        Price, GlobalPrice,
        Rate, GlobalRate, Discount, Kou, PercentFormatDouble,
        Int, Int1, IntCash, Point, IntegralSingle, IntegralCumulative, MemberShipFormat,
        RoundD, RoundUD, Roundup,
        Date, YMD, DateTime, Datetime, DateTimeFormat, DateTimeNoSecond, Time
    }

    /// <summary>
    /// 单据/资料的编辑状态（新增、修改）
    /// </summary>
    public enum SheetState
    {
        /// <summary>
        /// insert, Add and CreateNew equal Insert (1), and update and Modify equal Update (2), so
        /// ToString on such a value may return any one of those names.
        /// </summary>
        Insert = 1,
        insert = Insert,
        Add = Insert,
        CreateNew = Insert,
        Update = 2,
        update = Update,
        Modify = Update
    }

    /// <summary>
    /// 单价权限类型（对应操作员的价格权限）
    /// </summary>
    public enum PriceGrantType
    {
        None = 0,
        InPrc, CostPrice, TaxCost, AmountCost, StockChangeCost, TaxPrice, TaxRate, OrgPrc,
        OutPrc, Sale, SalePriceGrant, RetailPrice, TagPrc, PopPrc,
        VipPrc, MemberPrice, IntegralPrice, WholePrice, UAMPrice,
        /// <summary>
        /// 会员价1 and 会员价2 take the next values after UAMPrice; the other Chinese names are aliases
        /// of existing members.
        /// </summary>
        会员价1, 会员价2, 验货价 = InPrc, 批发价 = WholePrice, 零售价 = RetailPrice, 会员价 = MemberPrice
    }
}
