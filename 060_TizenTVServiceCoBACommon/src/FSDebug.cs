/*
 * Sets up and tears down debug-time services: privilege checks, memory tracing in debug mode and a
 * process-wide unhandled-exception hook. GlobalExceptionHandler subscribes its Proxy to
 * AppDomain.CurrentDomain.UnhandledException. When an exception escapes, Proxy logs it together
 * with its inner exceptions and then calls each handler added through Register. Register sets up
 * the hook itself if Initialize has not yet succeeded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSDebug
    {
        /// <summary>
        /// Because of Conditional("DEBUG"), calls to Initialize are compiled out of callers built
        /// without the DEBUG symbol. Finish has no such attribute and runs whenever it is called.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Initialize()
        {
            FSPrivilegeUtil.Initialize();
            FSPrivilegeUtil.PrivilegeChecker();

            if (FSSystemProperty.IsDebugMode)
            {
                // Thread Manager
                Singleton<TraceMemory>.GetInstance();
            }

            GlobalExceptionHandler.Initialize();
        }

        /// <summary>
        /// Stops, in order, the thread watchdog, memory tracing (debug mode only), the logger and
        /// the lazy thread.
        /// </summary>
        public static void Finish()
        {
            FSThreadWatchdog.GetInstance().Finish();

            if (FSSystemProperty.IsDebugMode)
            {
                Singleton<TraceMemory>.GetInstance().Finish();
            }

            FSLogger.Finish();

            FSLazyThread.Finish();
        }

        public static string CallstackByManagedTid(int managedTid, bool full = false)
        {
            return "";
        }

        public static string Callstack(int tid, bool full = false)
        {
            return "";
        }
    }


    public sealed class GlobalExceptionHandler
    {
        public delegate void ExceptionHandler(object sender, Exception ex);

        /// <summary>
        /// Created on the first Register call. While it is null, Proxy calls no handlers.
        /// </summary>
        private static List<ExceptionHandler> eventList = null;

        /// <summary>
        /// Set only after the subscription succeeds, so Register calls Initialize again while this
        /// is still null.
        /// </summary>
        private static object appdomain = null;

        public static void Initialize()
        {
            FSPrivilegeUtil.PrivilegeChecker();

            using (new CheckTime())
            {
                try
                {
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Proxy);
                    appdomain = AppDomain.CurrentDomain;
                }
                catch (Exception e)
                {
                    for (Exception ex = e; ex != null; ex = ex.InnerException)
                    {
                        Log.Debug("CSFS", ex.ToString());
                    }
                }
            }
            Tizen.Applications.TizenSynchronizationContext.Initialize();
        }

        public static void Register(ExceptionHandler handler)
        {
            if (appdomain == null)
            {
                Initialize();
            }

            if (eventList == null)
            {
                eventList = new List<ExceptionHandler>();
            }
            eventList.Add(handler);
            Log.Debug("CSFS", $"Register Exception Handler!");
        }

        /// <summary>
        /// Logs the exception and then each inner exception in turn, one log entry per level.
        /// </summary>
        static void PrintException(Exception ex)
        {
            for (; ex != null; ex = ex.InnerException)
            {
                Log.Error("CSFS", $"{ex.ToString()}");
            }
        }

        private static void Proxy(Object sender, UnhandledExceptionEventArgs args)
        {
            Console.WriteLine($"CSFS: UnhandledExceptionHandler Called");
            FSLogger.DebugC("CSFS: UnhandledExceptionHandler Called");
            Log.Error("CSFS", $"UnhandledExceptionHandler Called");
            Exception exCal = null;

            try
            {
                // If neither type name resolves, the exception thrown below is caught and logged,
                // exCal stays null and every handler is called with null.
                Type typ = Type.GetType("System.UnhandledExceptionEventArgs");

                if (typ == null)
                {
                    typ = Type.GetType("UnhandledExceptionEventArgs");
                }


                if (typ == null)
                {
                    Log.Error("CSFS", "ExceptionArgs is null");
                    throw new Exception("Error!!!");
                }
                // ExceptionObject is typed as object. When it is not an Exception, exCal is null
                // and the handlers receive null.
                exCal = args.ExceptionObject as Exception;
                Log.Error(FSLogger.TAG, "Exception = " + exCal?.ToString());
                FSLogger.Exception(exCal);
                PrintException(exCal);
            }
            catch (Exception e)
            {
                PrintException(e);
            }

            if (eventList != null)
            {
                // Each handler runs in its own try block, so a handler that throws is logged and
                // the rest still run.
                foreach (ExceptionHandler handler in eventList)
                {
                    if (handler != null)
                    {
                        try
                        {
                            // 등록도니 핸들러 호출
                            handler(sender, exCal);
                        }
                        catch (Exception e)
                        {
                            PrintException(e);
                        }
                    }
                }
            }
        }
    }
}
