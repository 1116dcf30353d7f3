/*
 * Runs a delegate with a time limit. Run executes func(obj) on a new background thread and waits
 * up to timeout milliseconds. If the time runs out, it interrupts the thread, waits for it to
 * finish, and returns false. An exception from func is rethrown on the caller unless a
 * ThreadInterruptedException is in its inner chain. On Tizen Lite without force, func runs inline
 * under a watchdog-registered CheckTime and Run returns true.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    public partial class FSTimeoutCall
    {
        public delegate void FunctionCall<in T>(T obj);

        public static bool Run<T>(FunctionCall<T> func, T obj, int timeout, bool force, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            string fn = FSThreadWatchdog.GetFileName(sourceFilePath);
            // The inline path enforces no timeout. Only the watchdog registration made by
            // CheckTime watches it.
            if (!force && FSSystemProperty.IsTizenLite)
            {
                using (new CheckTime("Run", true, memberName, sourceFilePath, sourceLineNumber))
                {
                    func(obj);
                }
                return true;
            }
            Exception e = null;
            bool r = true;
            Thread th = new Thread(
                () =>
                {
                    FSThread.SetName("FSTC." + memberName);
                    try
                    {
                        // No watchdog registration here, because the Join timeout below already
                        // bounds the call.
                        using (new CheckTime("Run", false, memberName, sourceFilePath, sourceLineNumber))
                        {
                            func(obj);
                        }
                    }
                    catch (Exception ex)
                    {
                        bool normal = true;
                        // Walks the InnerException chain so that an interrupt wrapped by func is
                        // still treated as the timeout and is not rethrown.
                        for (Exception tmpe = ex; tmpe != null; tmpe = tmpe.InnerException)
                        {
                            if (tmpe is ThreadInterruptedException)
                            {
                                normal = false;
                                FSLogger.ErrorC("Interrupted by Timeout (%s1)", s1: memberName);
                                break;
                            }
                        }
                        if (normal)
                        {
                            e = ex;
                        }
                    }
                });
            th.IsBackground = true;
            th.Start();
            // A false result from Join(timeout) means the time ran out. Interrupt takes effect
            // only when the thread next blocks in a wait, sleep or join, and the Join that follows
            // has no limit.
            if (false == th.Join(timeout))
            {
                FSLogger.ErrorC("timeout %d1 expired (%s1)", timeout, s1: memberName);
                th.Interrupt();
                th.Join();
                FSLogger.ErrorC("Join (%s1)", s1: memberName);
                r = false;
            }
            if (e != null)
            {
                // The exception is captured on the worker thread and thrown on the caller's thread
                // after the join.
                throw e;
            }
            return r;
        }

        /// <summary>
        /// The same as the full overload with force set to false.
        /// </summary>
        public static bool Run<T>(FunctionCall<T> func, T obj, int timeout, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            return Run<T>(func, obj, timeout, false, memberName, sourceFilePath, sourceLineNumber);
        }
    }
}
