/*
 * Declares front-end sale settings: six integer values and five boolean switches, each read
 * through its own parameterless method.
 */
namespace JalviNo.CalteNo.Domain.Rtm.Contract
{
    /// <summary>
    /// 前台销售参数服务
    /// </summary>
    public interface ISaleSettingService
    {
        int JKUpAlert();
        int JKDownAlert();
        int JKDownAmt();
        int JKUpAmt();
        int JKAmtFs();
        int RptSalemanProfit();
        bool EnabledAndroidProm();
        bool EnabledAndroidPromPlan();
        bool EnabledAndroidDiscountInProm();
        bool EnabledAndroidOnlyOneInSameRange();
        bool EnabledAndroidModifyQtyWhenSend();
    }
}
