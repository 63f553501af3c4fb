/*
 * Defines trace categories for service calls that can be combined. Each member other than None is
 * a distinct single bit, so values can be joined with | and tested with HasFlag.
 */
using System;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 服务调用跟踪的业务分类（TraceAttribute），可组合
    /// </summary>
    [Flags]
    public enum TraceLevel
    {
        None = 0,
        Sys = 1,
        VIP = 1 << 1,
        PAY = 1 << 2,
        ITEM = 1 << 3,
        Sheet = 1 << 4,
        Download = 1 << 5,
        Upload = 1 << 6,
        WOrder = 1 << 7,
        Prc = 1 << 8,
        SYNC = 1 << 9,
        Sale = 1 << 10,
        PLUSSale = 1 << 11,
        PX = 1 << 12,
        Center = 1 << 13,
        VIPEncrypt = 1 << 14,
        BILL = 1 << 15,
        Data = 1 << 16,
        POS = 1 << 17,
        Error = 1 << 18,
        SendCus = 1 << 19,
        API = 1 << 20,
        FLOW = 1 << 21,
        JICISYN = 1 << 22,
        KeyPoint = 1 << 23,
        PRODUCT = 1 << 24,
        System = 1 << 25,
        Track = 1 << 26,
        Other = 1 << 27,
        /// <summary>
        /// The highest bit used is 1 &lt;&lt; 28, which still sits below the int sign bit.
        /// </summary>
        POS_SELL = 1 << 28
    }
}
