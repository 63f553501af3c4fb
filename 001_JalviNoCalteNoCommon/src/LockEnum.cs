using System;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 锁操作结果状态
    /// </summary>
    public enum LockOperResultCode
    {
        /// <summary>
        /// 操作成功
        /// </summary>
        Success = 0,

        /// <summary>
        /// 操作失败
        /// </summary>
        Failed = 1,

        /// <summary>
        /// 操作异常
        /// </summary>
        Exception = 2,

        /// <summary>
        /// 超出可同时操作数
        /// </summary>
        MaxOnline = 3,

        /// <summary>
        /// 授权到期
        /// </summary>
        AuthorizationExpired = 4,

        /// <summary>
        /// 与锁失去连接
        /// </summary>
        OffLine = 5,

        /// <summary>
        /// 成功（同 Success）
        /// </summary>
        Ok = Success,

        /// <summary>
        /// 操作失败（同Failed，POS服务的写法）
        /// </summary>
        Fail = Failed,

        /// <summary>
        /// 操作异常（同Exception，POS服务的写法）
        /// </summary>
        Error = Exception
    }

    /// <summary>
    /// 操作锁类型
    /// </summary>
    public enum LockType
    {
        /// <summary>
        /// 试用
        /// </summary>
        Demo = 1,

        /// <summary>
        /// 正式
        /// </summary>
        Formal = 2,

        /// <summary>
        /// 无锁访问
        /// </summary>
        None = 3,

        /// <summary>
        /// 在线（网络）锁
        /// </summary>
        Online = 4
    }

    /// <summary>
    /// 锁可用状态
    /// </summary>
    public enum LockState
    {
        /// <summary>
        /// 已注册可用
        /// </summary>
        Registered = 1,

        /// <summary>
        /// 试用
        /// </summary>
        Trial = 2,

        /// <summary>
        /// 时间到停用
        /// </summary>
        Stopped = 3,

        /// <summary>
        /// 登录成功可用（同Registered，POS服务的写法）
        /// </summary>
        Success = Registered,

        /// <summary>
        /// 初始化未注册（同Trial，POS服务的写法）
        /// </summary>
        Inited = Trial
    }
}
