/*
 * SOAP extension that logs the duration and outcome of each web-method call. GetInitializer turns
 * a TraceAttribute into its trace level, or None otherwise, and Initialize stores that level for
 * the instance. ProcessMessage starts a stopwatch once the request is deserialized and writes a
 * log line before the response is serialized.
 */
using System;
using System.Diagnostics;
using System.Web.Services.Protocols;
using JalviNo.CalteNo.Common;

/// <summary>
/// SOAP扩展（TraceAttribute所标WebMethod）：记下每次调用的方法、跟踪分类、耗时和出错信息
/// </summary>
public class WSMonitorExtension : SoapExtension
{
    private JalviNo.CalteNo.Common.TraceLevel _level;
    private Stopwatch _watch;

    public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
    {
        // Any attribute other than TraceAttribute yields TraceLevel.None.
        var trace = attribute as TraceAttribute;
        return trace == null ? JalviNo.CalteNo.Common.TraceLevel.None : trace.TraceLevel;
    }

    public override object GetInitializer(Type serviceType)
    {
        // Configured at the service-type level, the extension always runs with None.
        return JalviNo.CalteNo.Common.TraceLevel.None;
    }

    public override void Initialize(object initializer)
    {
        // An initializer that is not a TraceLevel falls back to None.
        _level = initializer is JalviNo.CalteNo.Common.TraceLevel ? (JalviNo.CalteNo.Common.TraceLevel)initializer : JalviNo.CalteNo.Common.TraceLevel.None;
    }

    public override void ProcessMessage(SoapMessage message)
    {
        switch (message.Stage)
        {
            case SoapMessageStage.AfterDeserialize:
                // Timing starts after the request is read, so the figure covers the method call
                // and not parsing of the request.
                _watch = Stopwatch.StartNew();
                break;
            case SoapMessageStage.BeforeSerialize:
                // If no stopwatch was started, the time is logged as 0. A normal call logs a line
                // like "[None] GetItem 12ms", and a failed one logs at error level with the
                // exception message.
                long ms = _watch == null ? 0 : _watch.ElapsedMilliseconds;
                string method = message.MethodInfo == null ? string.Empty : message.MethodInfo.Name;
                if (message.Exception != null)
                {
                    Logger.Error(string.Format("[{0}] {1} 出错（{2}ms）：{3}", _level, method, ms, message.Exception.Message));
                }
                else
                {
                    Logger.Debug(string.Format("[{0}] {1} {2}ms", _level, method, ms));
                }
                break;
        }
    }
}
