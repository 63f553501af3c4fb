namespace WxMessageSend.BLL.Comm
{
    /// <summary>
    /// 发送程序出错时的回调：某个产品的某项通知在本轮处理中出现错误（isStart 被置为 true）时调用
    /// </summary>
    /// <param name="productName">产品名称</param>
    /// <param name="jobName">通知名称</param>
    public delegate void ErrorClass(string productName, string jobName);
}
