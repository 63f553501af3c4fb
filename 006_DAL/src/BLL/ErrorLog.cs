/*
 * Writes timestamped log lines to the console and to a per-day file under the program directory.
 * Both public entry points go through Write, which prefixes the current time to the millisecond,
 * echoes the line to standard error for errors or standard output otherwise, then appends it to
 * Log\yyyyMMdd\<name>.log. A single lock serializes every write.
 */
using System;
using System.IO;
using System.Text;

namespace BLL
{
    /// <summary>
    /// 日志：写到程序目录下 Log\yyyyMMdd\ 中，同时输出到控制台
    /// </summary>
    public static class ErrorLog
    {
        /// <summary>
        /// Shared by every caller so that console output and file appends from concurrent threads
        /// do not interleave or collide on the same file.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// 写错误日志（error.log）
        /// </summary>
        /// <param name="content">日志内容</param>
        public static void WriteErrorLog(string content)
        {
            Write("error", content, true);
        }

        /// <summary>
        /// 写其它日志（name.log）
        /// </summary>
        /// <param name="name">日志文件名</param>
        /// <param name="content">日志内容</param>
        public static void WriteOtherLog(string name, string content)
        {
            // A null or empty name falls back to other.log.
            Write(string.IsNullOrEmpty(name) ? "other" : name, content, false);
        }

        private static void Write(string fileName, string content, bool isError)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + content;
            lock (_lock)
            {
                if (isError)
                {
                    Console.Error.WriteLine("[" + fileName + "] " + line);
                }
                else
                {
                    Console.WriteLine("[" + fileName + "] " + line);
                }
                try
                {
                    // The folder date comes from a second clock read, so a line stamped just
                    // before midnight can land in the next day's folder.
                    string dir = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log"), DateTime.Now.ToString("yyyyMMdd"));
                    // Creating a folder that already exists does nothing, so only the first write
                    // of the day actually creates it.
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, fileName + ".log"), line + Environment.NewLine, Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    // 日志目录不可写时只留控制台输出，不影响发送
                    Console.Error.WriteLine("写日志失败：" + ex.Message);
                }
            }
        }
    }
}
