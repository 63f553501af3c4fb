/*
 * Gives static access to the current GVar. Inside a request that has session state it reads and
 * writes Session[GVar.SessionKey]; otherwise it uses one process-wide field. Value returns null
 * when nothing is stored, while Current creates and stores an empty GVar on first read. Every
 * shortcut property goes through Current, so reading one, such as OperId, before login stores a
 * blank context, and shortcut setters change that stored object in place.
 */
using System.Web;

namespace JalviNo.CalteNo.PublicComponent.GlobalContext
{
    /// <summary>
    /// 当前请求的登录上下文（GVar）。
    /// 有会话时取 Session["GVar"]；没有会话（控制台、测试）时取本进程的上下文。
    /// 调用方写作 GlobalContext.Gvar.OperId，或 using JalviNo.CalteNo.PublicComponent.GlobalContext 后写作 Gvar.OperId。
    /// </summary>
    public static class Gvar
    {
        /// <summary>
        /// Used only when there is no session and shared by every thread of the process, so outside
        /// a web request all callers see the same context.
        /// </summary>
        private static GVar _processGVar;

        /// <summary>
        /// 当前登录上下文；会话中没有时返回null
        /// </summary>
        public static GVar Value
        {
            get
            {
                // HttpContext.Current is null off a request thread, and Session is null in
                // requests without session state; both cases fall back to the process field.
                var session = HttpContext.Current == null ? null : HttpContext.Current.Session;
                if (session != null)
                {
                    // The as cast gives null when the key is absent or holds another type, instead
                    // of throwing.
                    return session[GVar.SessionKey] as GVar;
                }
                return _processGVar;
            }
            set
            {
                var session = HttpContext.Current == null ? null : HttpContext.Current.Session;
                if (session != null)
                {
                    // With a session the process field is left untouched, so a value set during a
                    // request is not seen outside it.
                    session[GVar.SessionKey] = value;
                }
                else
                {
                    _processGVar = value;
                }
            }
        }

        /// <summary>
        /// 当前登录上下文；没有时建立一个空的（未登录）上下文并保存
        /// </summary>
        public static GVar Current
        {
            get
            {
                var gvar = Value;
                if (gvar == null)
                {
                    // Storing the new object matters because shortcut setters change it in place;
                    // without it their changes would be lost on the next read.
                    gvar = new GVar();
                    Value = gvar;
                }
                return gvar;
            }
        }

        /// <summary>
        /// Each shortcut reads or writes one GVar property through Current; for example, setting
        /// OperId to "1001" on an empty session first stores a new GVar and then sets its OperId.
        /// </summary>
        public static string OperId { get { return Current.OperId; } set { Current.OperId = value; } }
        public static string OperName { get { return Current.OperName; } set { Current.OperName = value; } }
        public static string LoginBranchNo { get { return Current.LoginBranchNo; } set { Current.LoginBranchNo = value; } }
        public static string LoginBranchName { get { return Current.LoginBranchName; } set { Current.LoginBranchName = value; } }
        public static string TradeType { get { return Current.TradeType; } set { Current.TradeType = value; } }
        public static bool IsBranchLeague { get { return Current.IsBranchLeague; } set { Current.IsBranchLeague = value; } }
        public static string BranchHeader { get { return Current.BranchHeader; } set { Current.BranchHeader = value; } }
        public static bool IsAreaOper { get { return Current.IsAreaOper; } set { Current.IsAreaOper = value; } }
        public static string CBranchAearNo { get { return Current.CBranchAearNo; } set { Current.CBranchAearNo = value; } }
        public static string PriceRight { get { return Current.PriceRight; } set { Current.PriceRight = value; } }
        public static string DataGrantType { get { return Current.DataGrantType; } set { Current.DataGrantType = value; } }
        public static string ItemClsDataGrant { get { return Current.ItemClsDataGrant; } set { Current.ItemClsDataGrant = value; } }
        public static string ItemBrandDataGrant { get { return Current.ItemBrandDataGrant; } set { Current.ItemBrandDataGrant = value; } }
        public static string IsVipOnly { get { return Current.IsVipOnly; } set { Current.IsVipOnly = value; } }
        public static string Sale_id { get { return Current.Sale_id; } set { Current.Sale_id = value; } }
        public static bool Sale_flag { get { return Current.Sale_flag; } set { Current.Sale_flag = value; } }
        public static bool SuperGrant_flag { get { return Current.SuperGrant_flag; } set { Current.SuperGrant_flag = value; } }
        public static bool IsAppLogin { get { return Current.IsAppLogin; } set { Current.IsAppLogin = value; } }
        public static string OperGuid { get { return Current.OperGuid; } set { Current.OperGuid = value; } }
        public static string DynamicKey { get { return Current.DynamicKey; } set { Current.DynamicKey = value; } }
        public static string LocalMac { get { return Current.LocalMac; } set { Current.LocalMac = value; } }
        public static bool IsDemo { get { return Current.IsDemo; } set { Current.IsDemo = value; } }
        public static bool IsNoneDog { get { return Current.IsNoneDog; } set { Current.IsNoneDog = value; } }
        public static string SysNewDate { get { return Current.SysNewDate; } set { Current.SysNewDate = value; } }
        public static string LockKey { get { return Current.LockKey; } set { Current.LockKey = value; } }
        public static string LockSerialNo { get { return Current.LockSerialNo; } set { Current.LockSerialNo = value; } }
        public static string LockUserMessage { get { return Current.LockUserMessage; } set { Current.LockUserMessage = value; } }
        /// <summary>
        /// Read-only because the value is derived from LockUserMessage; set that property instead.
        /// </summary>
        public static string[] ArrLockUser { get { return Current.ArrLockUser; } }
        public static string DateFormat { get { return Current.DateFormat; } set { Current.DateFormat = value; } }
        public static string AmountFormat { get { return Current.AmountFormat; } set { Current.AmountFormat = value; } }
        public static string NumberFormat { get { return Current.NumberFormat; } set { Current.NumberFormat = value; } }
        public static string PriceFormat { get { return Current.PriceFormat; } set { Current.PriceFormat = value; } }
        public static string RateFormat { get { return Current.RateFormat; } set { Current.RateFormat = value; } }
    }
}
