/*
 * Holds one operator's login context: identity and branch, data and price rights, licence state
 * and display formats. It is kept in session state under SessionKey, and the Serializable
 * attribute lets the session store it out of process. Every property starts at an empty string,
 * false or a fixed default, so a new instance reads as not logged in. ArrLockUser is not stored;
 * it is recomputed from LockUserMessage each time it is read.
 */
using System;

namespace JalviNo.CalteNo.PublicComponent
{
    /// <summary>
    /// 登录上下文：登录成功时写入，保存在会话中（Session["GVar"]），页面、模块与Web API读取
    /// </summary>
    [Serializable]
    public class GVar
    {
        /// <summary>
        /// 会话中保存登录上下文的键
        /// </summary>
        public const string SessionKey = "GVar";

        #region 操作员
        /// <summary>操作员编号</summary>
        public string OperId { get; set; } = string.Empty;
        /// <summary>操作员名称</summary>
        public string OperName { get; set; } = string.Empty;
        /// <summary>登录分店编号</summary>
        public string LoginBranchNo { get; set; } = string.Empty;
        /// <summary>登录分店名称</summary>
        public string LoginBranchName { get; set; } = string.Empty;
        /// <summary>登录分店的经营类型（t_bd_branch_info.trade_type，0-总部）</summary>
        public string TradeType { get; set; } = string.Empty;
        /// <summary>是否加盟（联营）分店</summary>
        public bool IsBranchLeague { get; set; }
        /// <summary>分店编号前缀（加盟店查询时按此前缀过滤）</summary>
        public string BranchHeader { get; set; } = string.Empty;
        /// <summary>是否区域操作员</summary>
        public bool IsAreaOper { get; set; }
        /// <summary>区域操作员所属区域编号</summary>
        public string CBranchAearNo { get; set; } = string.Empty;
        /// <summary>价格权限：六位0/1，各页按位读取各种价格的权限（第一位为进价）</summary>
        public string PriceRight { get; set; } = "111111";
        /// <summary>数据权限类型：0-按品牌，1-按类别</summary>
        public string DataGrantType { get; set; } = string.Empty;
        /// <summary>类别数据权限（逗号分隔的类别编号，空表示全部）</summary>
        public string ItemClsDataGrant { get; set; } = string.Empty;
        /// <summary>品牌数据权限（逗号分隔的品牌编号，空表示全部）</summary>
        public string ItemBrandDataGrant { get; set; } = string.Empty;
        /// <summary>会员数据只看本店：1-是</summary>
        public string IsVipOnly { get; set; } = "0";
        /// <summary>操作员对应的营业员编号</summary>
        public string Sale_id { get; set; } = string.Empty;
        /// <summary>操作员是否营业员</summary>
        public bool Sale_flag { get; set; }
        /// <summary>超级授权</summary>
        public bool SuperGrant_flag { get; set; }
        /// <summary>是否移动端（App）登录</summary>
        public bool IsAppLogin { get; set; }
        #endregion

        #region 许可
        /// <summary>本次登录的机器码（许可服务的在线标识）</summary>
        public string OperGuid { get; set; } = string.Empty;
        /// <summary>许可服务登录返回的动态密钥</summary>
        public string DynamicKey { get; set; } = string.Empty;
        /// <summary>本机登录标志："0"-经许可服务登录，需定时刷新在线状态</summary>
        public string LocalMac { get; set; } = "0";
        /// <summary>是否演示锁</summary>
        public bool IsDemo { get; set; }
        /// <summary>是否无锁（未取得授权）</summary>
        public bool IsNoneDog { get; set; }
        /// <summary>许可服务返回的系统日期（yyyy-MM-dd…）</summary>
        public string SysNewDate { get; set; } = string.Empty;
        /// <summary>授权锁号</summary>
        public string LockKey { get; set; } = string.Empty;
        /// <summary>授权锁序列号</summary>
        public string LockSerialNo { get; set; } = string.Empty;
        /// <summary>
        /// 授权用户信息，Tab分隔：客户、代理商、区域、购买日期、注册日期、应用模式、客户端数、分店数（按LockUser取）
        /// </summary>
        public string LockUserMessage { get; set; } = string.Empty;
        /// <summary>授权用户信息各字段，下标见LockUser</summary>
        public string[] ArrLockUser
        {
            // The array is built anew on each read. A null or empty message gives an empty array
            // rather than one empty element, and a message with fewer tab-separated fields gives a
            // shorter array, so callers must check Length before indexing.
            get { return string.IsNullOrEmpty(LockUserMessage) ? new string[0] : LockUserMessage.Split('\t'); }
        }
        #endregion

        #region 格式
        /// <summary>日期格式（系统参数DateMask）</summary>
        public string DateFormat { get; set; } = "yyyy-MM-dd";
        /// <summary>金额格式（系统参数MoneyMask）</summary>
        public string AmountFormat { get; set; } = "#########0.00";
        /// <summary>数量格式（系统参数NumberMask）</summary>
        public string NumberFormat { get; set; } = "#########0.00";
        /// <summary>价格格式（系统参数PriceMask）</summary>
        public string PriceFormat { get; set; } = "#########0.00";
        /// <summary>比率格式（系统参数RateMask）</summary>
        public string RateFormat { get; set; } = "#########0.0000";
        #endregion

        /// <summary>
        /// 是否已登录（操作员和登录分店都有值）
        /// </summary>
        public bool IsLogin
        {
            // Only these two fields are checked. A fresh GVar, whose strings default to empty, is
            // not logged in, and setting OperId alone is not enough.
            get { return !string.IsNullOrEmpty(OperId) && !string.IsNullOrEmpty(LoginBranchNo); }
        }
    }
}
