namespace JalviNo.CalteNo.Domain.Vip.Contract
{
    /// <summary>
    /// 会员卡单据（转换、计次套餐）验证器
    /// </summary>
    public interface ICFValidator
    {
    }

    /// <summary>
    /// 会员沟通单据验证器
    /// </summary>
    public interface IComRegValidator
    {
    }

    /// <summary>
    /// 计次套餐方案验证器
    /// </summary>
    public interface IJiCiPackagePlanValidator
    {
    }

    /// <summary>
    /// 盘亏调整单验证器
    /// </summary>
    public interface IPLValidator
    {
    }
}
