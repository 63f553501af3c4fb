/*
 * Times each action it decorates and logs the outcome. OnActionExecuting starts a stopwatch and
 * stores it in the request's properties. OnActionExecuted reads it back and writes a debug line
 * with the category, action name and milliseconds, or an error line with the exception message
 * when the action threw.
 */
using System.Diagnostics;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using JalviNo.CalteNo.Common;

namespace JalviNo.CalteNo.WebApi.Common.Filters.Pos
{
    /// <summary>
    /// POS接口调用跟踪（与站点WSMonitorExtension相同）：记下每次调用的方法、跟踪分类、耗时和出错信息
    /// </summary>
    public class TraceAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Keeping the watch on the request rather than in a field keeps concurrent requests apart,
        /// since one filter attribute instance serves many requests.
        /// </summary>
        private const string WatchKey = "Pos.Trace.Watch";

        /// <summary>
        /// 跟踪分类
        /// </summary>
        public JalviNo.CalteNo.Common.TraceLevel TraceLevel { get; set; }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            actionContext.Request.Properties[WatchKey] = Stopwatch.StartNew();
        }

        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            object watch;
            actionExecutedContext.Request.Properties.TryGetValue(WatchKey, out watch);
            // With no stopwatch stored, as when OnActionExecuting did not run, the time is logged
            // as 0.
            long ms = watch is Stopwatch ? ((Stopwatch)watch).ElapsedMilliseconds : 0;
            string method = actionExecutedContext.ActionContext.ActionDescriptor.ActionName;
            if (actionExecutedContext.Exception != null)
            {
                Logger.Error(string.Format("[{0}] {1} 出错（{2}ms）：{3}", TraceLevel, method, ms, actionExecutedContext.Exception.Message));
            }
            else
            {
                Logger.Debug(string.Format("[{0}] {1} {2}ms", TraceLevel, method, ms));
            }
        }
    }
}
