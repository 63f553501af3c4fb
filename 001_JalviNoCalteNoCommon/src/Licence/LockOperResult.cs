/*
 * Data shapes for licence service calls. LockOperResult<T> wraps the outcome code, message and
 * version together with a typed payload. The two payload classes hold the fields of a login or
 * online refresh and of a grant. LockUser gives the position of each field in a tab-separated
 * user-info string.
 */
namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 授权用户信息（GVar.LockUserMessage按Tab分隔后的下标）
    /// </summary>
    public enum LockUser
    {
        /// <summary>客户</summary>
        Customer = 0,
        /// <summary>代理商</summary>
        Agent = 1,
        /// <summary>区域</summary>
        Area = 2,
        /// <summary>购买日期</summary>
        PurchaseDate = 3,
        /// <summary>注册日期</summary>
        RegisterDate = 4,
        /// <summary>应用模式（站点总数）</summary>
        ApplicationMode = 5,
        /// <summary>客户端数</summary>
        ClientNumber = 6,
        /// <summary>分店数</summary>
        BranchNumber = 7
    }

    /// <summary>
    /// 许可操作结果
    /// </summary>
    public class LockOperResult<T>
    {
        /// <summary>
        /// Code carries the outcome; Message and Version travel with it whatever Data holds.
        /// </summary>
        public LockOperResultCode Code { get; set; }
        public string Message { get; set; }
        public string Version { get; set; }
        public T Data { get; set; }
    }

    /// <summary>
    /// 许可登录/在线刷新结果
    /// </summary>
    public class LockLoginResultData
    {
        /// <summary>flag为1时原样返回的加密内容</summary>
        public string Content { get; set; }
        /// <summary>flag为1时原样返回的签名</summary>
        public string Sign { get; set; }
        public bool IsOnline { get; set; }
        public string DynamicKey { get; set; }
        public LockState State { get; set; }
        public LockType Type { get; set; }
        public string LockNo { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// SysNewDate is kept as a string, so no date parsing happens when this object is filled.
        /// </summary>
        public string SysNewDate { get; set; }
        public string ControlIdentification { get; set; }
        public string RegNum { get; set; }
        public string BranchRegNum { get; set; }
        public string Customer { get; set; }
    }

    /// <summary>
    /// 许可授权信息
    /// </summary>
    public class LockGrantResultData
    {
        public string LockNo { get; set; }
        public string SerialNo { get; set; }
        public LockState State { get; set; }
        /// <summary>
        /// ClientNumber and BranchNumber are ints here, while LockUser positions 6 and 7 come from
        /// tab-separated text.
        /// </summary>
        public int ClientNumber { get; set; }
        public string Customer { get; set; }
        public string Area { get; set; }
        /// <summary>
        /// RegisterDate and PurchaseDate stay strings, so they hold whatever text the source gives,
        /// with no date conversion.
        /// </summary>
        public string RegisterDate { get; set; }
        public string PurchaseDate { get; set; }
        public string Agent { get; set; }
        public int BranchNumber { get; set; }
        public bool IsDemo { get; set; }
    }
}
