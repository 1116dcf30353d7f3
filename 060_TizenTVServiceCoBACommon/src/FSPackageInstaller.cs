using System;
using System.Collections.Generic;

using Tizen.TV.DownloadableApplications;
using static Tizen.TV.DownloadableApplications.AppManager;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Application install module
    /// 
    /// <para>Do not manage Install/Uninstall pakcage. Manage store id only</para>
    /// <para>If package not received from store, it can be app package or not (eg PreInstall)</para>
    /// <para>Packages should be managed by existing framework.</para>
    /// </summary>
    public sealed class FSPackageInstaller
    {
        /// <summary>
        /// Success and Failed are terminal and free the store id for a new request. InProgress and
        /// Downloading can repeat with new progress values.
        /// </summary>
        public enum EventType
        {
            Success,
            InProgress,
            Failed,
            Downloading,
        }
        public interface IListener
        {
            void OnInstallEvent(EventType e, int progress, string storeId);
        }

        /// <summary>
        /// Listeners are registered on the shared instance, so every FSPackageInstaller sees the
        /// same listener list.
        /// </summary>
        public void AddListener(IListener listener)
        {
            st.AddListener(listener);
        }
        public void RemoveListener(IListener listener)
        {
            st.RemoveListener(listener);
        }

        /// <summary>
        /// Check installation status.
        /// </summary>
        /// <param name="storeId">The unique store id for DAC server.</param>
        /// <returns>True if Desktop has RequestId for given app or App is pre-installed , False otherwise</returns>
        public bool IsInstalled(string storeId)
        {
            FSLogger.DebugC("IsInstalled : %s1", storeId);
            return st.IsInstalled(storeId);
        }

        /// <summary>
        /// Send a request to DAC server to install a application
        ///
        /// Dont wait its asynchronous. Tracking the status with event.
        /// </summary>
        /// <param name="storeId">The unique store id for DAC server.</param>
        public void Install(String storeId)
        {
            FSLogger.DebugC("Install : %s1", storeId);
            st.Install(storeId);
        }

        //
        //  Life cycle
        //
        public FSPackageInstaller()
        {
            // The instance count and the shared object are changed only under stLock. The first
            // instance creates the shared object and later ones reuse it.
            FSPrivilegeUtil.PrivilegeChecker();
            lock (stLock)
            {
                FSLogger.DebugC("FSPackageInstaller new: %d1", stCnt);
                if (stCnt == 0)
                {
                    st = new FSPackageInstallerST();
                }
                ++stCnt;
            }
        }

        /// <summary>
        /// The finalizer decrements the count. When the last instance is collected, the shared
        /// object is dropped and later calls on the static reference would see null until another
        /// instance is created.
        /// </summary>
        ~FSPackageInstaller()
        {
            lock (stLock)
            {
                FSLogger.DebugC("FSPackageInstaller destroy: %d1", stCnt);
                --stCnt;
                if (stCnt == 0)
                {
                    st = null;
                }
            }
        }

        //
        // Singleton object for install status sharing
        //
        internal class FSPackageInstallerST
        {
            public FSPackageInstallerST()
            {
                FSLogger.DebugC("FSPackageInstallerST new");
                appManager = new AppManager();
                appDB = new AppDB();
            }

            ~FSPackageInstallerST()
            {
                FSLogger.DebugC("FSPackageInstallerST destroy");

                appManager = null;
                appDB = null;
                listListener.Clear();

                lock (progressList)
                {
                    progressList.Clear();
                }
            }

            public void AddListener(IListener listener)
            {
                FSLogger.DebugC("AddListener");
                // The listener list is locked on itself. Duplicates are allowed, and a listener added
                // twice is notified twice.
                lock (listListener)
                {
                    listListener.Add(listener);
                }
            }
            public void RemoveListener(IListener listener)
            {
                FSLogger.DebugC("RemoveListener");
                lock (listListener)
                {
                    listListener.Remove(listener);
                }
            }

            public bool IsInstalled(string storeId)
            {
                try
                {
                    // Any record for the store id in AppDB counts as installed. A
                    // DownLoadableAppException or any other error counts as not installed.
                    var dapp = appDB.GetDownloadableApp(storeId);
                    FSLogger.DebugC("AppId:%s1, storedId:%s2", dapp?.AppId, storeId);
                    if (dapp != null)
                    {
                        return true;
                    }
                }
                catch (DownLoadableAppException e)
                {
                    // Not installed.
                    FSLogger.DebugC("Exception:%s1", e.Message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return false;
            }

            public void Install(string storeId)
            {
                FSLogger.DebugC("Install: %s1", storeId);
                // Holding the lock across both Contains and Add means two concurrent requests for
                // the same id cannot both pass. The second one returns silently.
                lock (progressList)
                {
                    if (progressList.Contains(storeId))
                    {
                        FSLogger.DebugC("Install Request for %s1 in progress !!!", storeId);
                        return;
                    }
                    progressList.Add(storeId);
                }


                InstallControl install = new InstallControl(storeId);

                // The store id stays in progressList until a Completed, Failed or Cancel callback
                // arrives. If no such callback comes, later Install calls for that id are ignored.
                appManager.Install(install, InstallNotify);
            }

            //  Common
            void InstallNotify(string storeId, AppManager.CallBackEventType type, int progress,
                AppManager.ErrorCodeEnum errorcode, IntPtr userData)
            {
                FSLogger.DebugC("%s1 / %s2 / %d1 / %s3", storeId, FSLogger.GetEnumName(type),
                    progress, FSLogger.GetEnumName(errorcode));

                EventType eventType = EventType.Failed;

                switch (type)
                {
                    case CallBackEventType.InstallCompleted:
                        eventType = EventType.Success;
                        // The id is removed before listeners are notified, so a listener may call
                        // Install again for the same id.
                        lock (progressList)
                        {
                            progressList.Remove(storeId);
                        }
                        break;
                    case CallBackEventType.InstallProgress:
                        eventType = EventType.InProgress;
                        break;
                    case CallBackEventType.InstallFailed:
                    case CallBackEventType.InstallCancel:
                        eventType = EventType.Failed;
                        lock (progressList)
                        {
                            progressList.Remove(storeId);
                        }
                        break;
                    case CallBackEventType.DownloadProgress:
                        eventType = EventType.Downloading;
                        break;
                    // Callback types not listed above are logged and not forwarded to listeners.
                    default:
                        FSLogger.DebugC("Unhanded Event : %s1", FSLogger.GetEnumName(type));
                        return;
                }

                // Listeners run on the thread that delivers the callback. A copy of the list is
                // enumerated, so adding or removing a listener from inside OnInstallEvent takes
                // effect for later events.
                List<IListener> listeners;
                lock (listListener)
                {
                    listeners = new List<IListener>(listListener);
                }
                foreach (IListener i in listeners)
                {
                    FSLogger.ErrorC("listener:BEGIN:%s1", i.GetType().Name);
                    i.OnInstallEvent(eventType, progress, storeId);
                    FSLogger.ErrorC("listener:END:%s1", i.GetType().Name);
                }

            }
            List<IListener> listListener = new List<IListener>();
            AppManager appManager = null;
            AppDB appDB = null;

            /// <summary>
            /// Holds the store ids with an outstanding request. It is guarded by locking on the
            /// list itself.
            /// </summary>
            List<String> progressList = new List<String>();
        } // FSPackageInstallerST

        static FSPackageInstallerST st;
        private static int stCnt = 0;
        private static readonly object stLock = new object();

    }
}
