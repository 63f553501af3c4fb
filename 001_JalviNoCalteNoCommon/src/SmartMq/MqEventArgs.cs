using System;

namespace JalviNo.CalteNo.Common.SmartMq
{
    /// <summary>
    /// MQ事件参数
    /// </summary>
    public class MqEventArgs : EventArgs
    {
    }
}
