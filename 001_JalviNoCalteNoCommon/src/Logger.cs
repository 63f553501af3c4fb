/*
 * Appends timestamped, level-tagged lines to one log file per day in a Log folder under the
 * application base directory. Every public method funnels into Write, which serialises appends
 * with a single lock.
 */
using System;
using System.IO;

namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 日志（按日写入程序目录下的Log文件夹）
    /// </summary>
    public static class Logger
    {
        private static readonly object _lock = new object();

        public static void Debug(string message)
        {
            // In Write, the Log folder is created on first use, and CreateDirectory does nothing
            // if it already exists.
            Write("DEBUG", message);
        }

        public static void DebugFormat(string format, params object[] args)
        {
            // A format string whose placeholders don't match args makes string.Format throw before
            // anything is written.
            Write("DEBUG", string.Format(format, args));
        }

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void Error(string message)
        {
            Write("ERROR", message);
        }

        public static void Error(Exception ex)
        {
            // ex.ToString() writes the full exception text, including the stack trace and inner
            // exceptions.
            Write("ERROR", ex.ToString());
        }

        public static void Error(string message, Exception ex)
        {
            Write("ERROR", message + " " + ex);
        }

        private static void Write(string level, string message)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            // The lock only orders writers within this process, so two appends never interleave in
            // the file.
            lock (_lock)
            {
                Directory.CreateDirectory(dir);
                // The file name uses the local date in yyyyMMdd form, so a new file begins at
                // local midnight.
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}", DateTime.Now, level, message, Environment.NewLine));
            }
        }
    }
}
