namespace JalviNo.CalteNo.Common.SmartMq
{
    /// <summary>
    /// 消息队列消息处理接口
    /// </summary>
    public interface IMessageHandler
    {
        /// <summary>
        /// 处理MQ事件
        /// </summary>
        void Handle(MqEventArgs o);
    }
}
