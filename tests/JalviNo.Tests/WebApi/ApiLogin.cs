using System.Web;
using JalviNo.CalteNo.PublicComponent;

namespace JalviNo.Tests.WebApi
{
    /// <summary>
    /// Leaves the logged-in operator as the login does (outside a web request the login context is the
    /// process's own); the controllers read their scope from there.
    /// </summary>
    public static class ApiLogin
    {
        public static void As(string operId, string branchNo, string tradeType, bool isAreaOper = false, string areaNo = "")
        {
            HttpContext.Current = null;
            JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.Value = new GVar
            {
                OperId = operId, OperName = "tester", LoginBranchNo = branchNo, TradeType = tradeType, IsAreaOper = isAreaOper, CBranchAearNo = areaNo
            };
        }
    }
}
