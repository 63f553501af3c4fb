/*
 * Declares an interface with no members, so any class can implement it.
 */
namespace JalviNo.CalteNo.Domain.Stm.Contract
{
    public interface IDCSetting
    {
    }
}
