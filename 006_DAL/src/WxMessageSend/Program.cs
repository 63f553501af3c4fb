/*
 * Runs the notification schedule once or on a timer. Main sets the culture and builds a
 * SendSchedule. With --once it runs a single pass and maps HasError to the exit code. Otherwise it
 * runs a first pass immediately, then one pass per timer tick until Ctrl+C signals _stop.
 * _passLock is shared by the ticks and by shutdown, so passes never overlap and the stop message
 * waits for any pass still running.
 */
using System;
using System.Globalization;
using System.Threading;
using BLL;
using Model;

namespace WxMessageSend
{
    /// <summary>
    /// 会员通知自动发送程序
    /// <para>用法：WxMessageSend.exe          按 App.cfg Setting/Interval（秒，默认 60）定时发送，直到 Ctrl+C 或进程结束；
    ///       WxMessageSend.exe --once   只执行一轮，有通知出错时退出码为 1。</para>
    /// </summary>
    public static class Program
    {
        private static readonly ManualResetEvent _stop = new ManualResetEvent(false);
        private static readonly object _passLock = new object();

        public static int Main(string[] args)
        {
            // 原程序运行在中文系统上：时间条件以 DateTime.ToString() 的文本传给数据库，按 zh-CN 格式（yyyy/M/d H:mm:ss）
            CultureInfo culture = new CultureInfo("zh-CN");
            Thread.CurrentThread.CurrentCulture = culture;
            // DefaultThreadCurrentCulture also covers the timer callbacks, which run on pool
            // threads rather than on this thread.
            CultureInfo.DefaultThreadCurrentCulture = culture;

            bool once = Array.Exists(args, a => a == "--once");

            SendSchedule schedule = new SendSchedule();
            // Exit code 2 means no enabled product, 1 means a --once pass with errors, and 0
            // covers everything else.
            if (schedule.Products.Count == 0)
            {
                ErrorLog.WriteErrorLog("Product.cfg 中没有启用的产品（ProductList/Products），程序退出");
                return 2;
            }
            foreach (ProductDataInfo p in schedule.Products)
            {
                ErrorLog.WriteOtherLog("sender", "产品【" + p.ProductName + "】数据库 " + p.ExampleName + "/" + p.DBName + "，发送方式 " + p.SendType
                    + (p.OnlySendWx ? "，优先微信" : ""));
            }

            if (once)
            {
                schedule.RunPass();
                return schedule.HasError ? 1 : 0;
            }

            int seconds;
            // A non-numeric or non-positive Interval falls back to 60 seconds, so for example "0"
            // gives a 60000 ms timer.
            if (!int.TryParse(SIXmlEditor.App.GetKey("Setting", "Interval", "60"), out seconds) || seconds < 1)
            {
                seconds = 60;
            }

            System.Timers.Timer timer = new System.Timers.Timer(seconds * 1000.0);
            // AutoReset keeps the timer firing every interval. A tick that arrives while a pass is
            // still running is dropped by RunPass.
            timer.AutoReset = true;
            TimeDel pass = new TimeDel
            {
                Name = "会员通知发送",
                Version = typeof(Program).Assembly.GetName().Version.ToString(),
                methodDel = (sender, e) => RunPass(schedule)
            };
            timer.Elapsed += pass.methodDel;

            Console.CancelKeyPress += (sender, e) =>
            {
                // Cancelling the default termination lets Main continue past WaitOne, stop the
                // timer and log the shutdown.
                e.Cancel = true;
                _stop.Set();
            };

            ErrorLog.WriteOtherLog("sender", pass.Name + " " + pass.Version + " 启动，每 " + seconds + " 秒一轮");
            // The first pass runs synchronously before the timer starts, so the first tick comes
            // one full interval later.
            RunPass(schedule);
            timer.Start();
            _stop.WaitOne();
            timer.Stop();
            // Taking the lock waits for any pass already started by a tick to finish before the
            // stop is logged.
            lock (_passLock)
            {
                ErrorLog.WriteOtherLog("sender", pass.Name + " 已停止");
            }
            return 0;
        }

        /// <summary>
        /// 执行一轮；上一轮未结束时跳过本次定时
        /// </summary>
        private static void RunPass(SendSchedule schedule)
        {
            // TryEnter without a timeout returns immediately when another pass holds the lock.
            if (!Monitor.TryEnter(_passLock))
            {
                return;
            }
            try
            {
                schedule.RunPass();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed here, so the next tick still runs a fresh
                // pass.
                ErrorLog.WriteErrorLog("本轮发送报错：" + ex.ToString());
            }
            finally
            {
                Monitor.Exit(_passLock);
            }
        }
    }
}
