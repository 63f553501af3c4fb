namespace JalviNo.CalteNo.Domain.Core
{
    /// <summary>
    /// 会员沟通（回访登记、沟通计划）单据验证基类
    /// </summary>
    public abstract class CommunicationValidator<TMaster, TDetail> : BaseBusinessValidator<TMaster, TDetail>
    {
    }
}
