/*
 * Starts the core's deferred startup work and logs the versions of the loaded CoBA assemblies. The
 * lazy-thread job registered during initialization runs m_LTMain, which queues four jobs on
 * FSParallelThread and then builds the PreviewManager on its own thread. The parallel jobs create
 * shared singletons, read configuration values and create the download manager. Because that last
 * job runs in parallel, the static dm field can still be null after m_LTMain returns, while pm is
 * set before it returns. PrintVersion runs on its own task and does not block its caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using System.Reflection;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class CoBA
    {
        /// <summary>
        /// Target type for the deserialization call in the second parallel job of m_LTMain.
        /// </summary>
        private class Obj
        {
            private int a { get; set; }
        }
        /// <summary>
        /// Runs as the lazy-thread job registered under "CoBA.Initialize", so it starts only after
        /// FSLazyThread has been initialized.
        /// </summary>
        private static void m_LTMain(object obj)
        {
            FSLogger.DebugC("IsEdenProfile : %s1 / ChipSet : %s2", FSSystemProperty.IsEdenProfile ? "T" : "F", FSSystemProperty.Chipset);
            // Forces creation of the KPI logger, web-app and disclaimer singletons off the calling
            // thread. A failure is logged and does not stop the other jobs.
            FSParallelThread.Task(new WorkerTask((o) =>
            {
                try
                {
                    FSLogger.DebugC("m_LTMain IsEdenForB2BTV : %s1 / IsTheWall : %s2", FSSystemProperty.IsEdenForB2BTV ? "T" : "F", FSSystemProperty.IsTheWall ? "T" : "F");
                    Singleton<KPILogger>.GetInstance();
                    Singleton<WebAppCommon>.GetInstance();
                    Singleton<Core.Util.Disclaimer>.GetInstance();
                    FSLogger.DebugC("m_LTMain IsAndroidTV : %s1", FSSystemProperty.IsAndroidTV ? "T" : "F");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            }), null, false, 5000);

            FSParallelThread.Task(new WorkerTask((o) =>
            {
                try
                {
                    var a = JsonMap.Deserialize<Obj>("{\"a\":\"123\"}");
                }
                catch (Exception e)
                {
                    FSLogger.DebugC($"MESSAGE : %s1", e.Message);
                }
                var url = new Dictionary<string, string>() { { "mode", "ENTERTAINMENT" }, };
                string queryString = url.ToString();
                FSLogger.DebugC($"m_LTMain - %s1", queryString);
                queryString.ToUpperInvariant();
                {
                    FSLogger.DebugC($"m_LTMain");
                    string.Compare("asdf", "F", StringComparison.InvariantCulture);
                    FSLogger.DebugC($"m_LTMain");
                }

                return null;
            }), null, false, 5000);

            FSParallelThread.Task(new WorkerTask((o) =>
            {
                // Reads four configuration values through the FSConfigAdapter singleton.
                UpdateVconfCache();
                var st = new StackTrace();

                return null;
            }), null, false, 5000);

            FSParallelThread.Task(new WorkerTask((o) =>
            {
                FSLogger.DebugC("m_LTMain");
                // Assigns the shared dm field from a parallel job, so other code can see null
                // until this job has run.
                dm = new FSDownloadManager();

                return null;
            }), null, false, 5000);
            FSLogger.DebugC("m_LTMain");
            // Built on the lazy-thread caller after the four jobs are queued, so pm is set by the
            // time m_LTMain returns.
            pm = new PreviewManager();
            FSLogger.DebugC("m_LTMain");
        }
        private static void UpdateVconfCache()
        {
            FSLogger.DebugC($"Update Vconf Start");

            // The out values are only local, so the method returns nothing from these reads.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DownLoadTimeOut, out int result);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DefaultLanguage, out string language);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LogFilePath, out string log);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.PrimarySourceUrl, out string url);
            FSLogger.DebugC($"Update Vconf End");
        }

        private static void PrintVersion()
        {
            // Runs as fire-and-forget, so Initialize does not wait for the version scan.
            Task.Run(() =>
            {
                try
                {
                    string message = "==== CoBA Version Info";
                    AppDomain currentDomain = AppDomain.CurrentDomain;
                    Assembly[] assems = currentDomain.GetAssemblies();
                    string location = null;

                    // Appends ", Name:ProductVersion" for each loaded assembly whose name starts
                    // with the CoBA prefix. If there is no match, only the header is logged.
                    foreach (Assembly assem in assems)
                    {
                        if (assem.GetName().Name.StartsWith("Tizen.TV.Service.CoBA"))
                        {
                            location = assem.Location;
                            FileVersionInfo v = FileVersionInfo.GetVersionInfo(location);
                            message = message + ", " + assem.GetName().Name + ":" + v.ProductVersion;
                        }
                    }
                    // Logged at error level, presumably so it is not filtered out with debug
                    // output.
                    FSLogger.ErrorC(message);
                }
                catch (Exception e)
                {
                    // Any failure while reading assemblies or file versions is logged, and nothing
                    // is rethrown.
                    FSLogger.ErrorC("Message : %s1", e.Message);
                }
            });
        }
    }
}
