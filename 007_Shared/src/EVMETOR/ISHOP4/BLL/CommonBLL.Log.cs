/*
 * Builds a log line in two steps. Begin stamps the text with the current time, and Log then adds
 * the closing message and writes the whole line at debug level.
 */
using System;
using JalviNo.CalteNo.Common;

namespace EVMETOR.ISHOP4.BLL
{
    public static partial class CommonBLL
    {
        /// <summary>
        /// 开始一段耗时日志：返回带开始时间的日志文字，结束时交给Log
        /// </summary>
        public static string Begin(string message)
        {
            // E.g. at 14:03:27.512 with "导入" it returns "14:03:27.512导入"; no separator is
            // inserted.
            return string.Format("{0:HH:mm:ss.fff}{1}", DateTime.Now, message);
        }

        /// <summary>
        /// 写耗时日志（Begin返回的文字加结束信息）
        /// </summary>
        public static void Log(string logText, string message)
        {
            Logger.Debug(logText + message);
        }
    }
}
