/*
 * DCSetting implements IDCSetting but declares no members of its own.
 */
namespace JalviNo.CalteNo.Domain.Stm.Implement
{
    public class DCSetting:Contract.IDCSetting
    {
    }
}
