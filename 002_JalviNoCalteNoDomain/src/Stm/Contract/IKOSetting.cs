/*
 * Declares IKOSetting, a class with no members.
 */
namespace JalviNo.CalteNo.Domain.Stm.Contract
{
    public class IKOSetting
    {
    }
}
