/*
 * Grants member-module access only when LockOper accepts the trimmed vafunc_17 code for the login
 * branch and operator read from BasePage.GVar.
 */
using JalviNo.CalteNo.Common;
using JalviNo.CalteNo.PublicComponent;

namespace JalviNo.CalteNo.Domain.Vip.Implement
{
    /// <summary>
    /// 会员营销模块的注册校验：会员功能注册码（系统参数vafunc_17）交许可服务（LockOper）校验，服务确认启用时才可访问；
    /// 没有注册码或许可服务不应答、拒绝时不可访问
    /// </summary>
    public class AccessAuthorization
    {
        public bool IsAccessible()
        {
            string code = PubClass.GetSystemValue("vafunc_17").Trim();
            if (code.Length == 0)
            {
                return false;
            }
            GVar gvar = BasePage.GVar;
            LockOperResult<bool> result = null;
            string msg = string.Empty;
            // A nonzero return denies access; only on zero does && go on to read result.Data,
            // which must then be true.
            return LockOper.LockCheckKZMemberIsEnabled(gvar.LoginBranchNo, gvar.OperId, code, ref result, ref msg) == 0 && result.Data;
        }
    }
}
