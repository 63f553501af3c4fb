/*
 * Formats a rate value with the RateFormat string of the current login context, turning the value
 * into a decimal with SIConverter.TryDec first.
 */
namespace JalviNo.CalteNo.Common
{
    public partial class PubClass
    {
        /// <summary>
        /// 按登录上下文的比率格式格式化比率（扣率、税率），非数字按0
        /// </summary>
        public static string FormatRate(object value)
        {
            return SIConverter.TryDec(value).ToString(PublicComponent.GlobalContext.Gvar.Current.RateFormat);
        }
    }
}
