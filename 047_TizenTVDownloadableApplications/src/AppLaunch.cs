using System;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.TV.Application.Utility;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// Represents  DownloadableApplications's AppControl launch function
    /// </summary>
    public class AppLaunch
    {
        /// <summary>
        /// @brief Status when launching web application
        /// @since 4.0
        /// </summary>
        public enum LanchedState
        {
            /// <summary>
            /// Values must stay in step with the native launcher's state numbers, since they are
            /// delivered from native code.
            /// </summary>
            LaunchStart = 0,  ///< Launch is started, but not completed
            Launched = 1, ///< Launched
            Showed = 2, ///< Loading page is shown, but not loaded yet
            Resume = 3, ///< resume the backgroud app to go foreground
            ResumeFail = 4, ///< resume app to foreground fail
            Fail = 5  ///< Fail to launch
        }

        /// <summary>
        /// @brief Launch Error code
        /// @since 4.0
        /// </summary>
        public enum LaunchedErrCode
        {
            /// <summary>
            /// Codes start at 400 and must match the native launcher's values; renumbering breaks
            /// the mapping.
            /// </summary>
            NotExist = 400,
            TiemOut = 401,
            SmarthubUpdating = 402,
            NetWork = 403,
            Others = 404,
            MLS = 405,
            Updating = 406,
            NOTSupport = 407,
            NeedUninstall = 408,
            ExpiredApp = 409,
            WiFiError = 410,
            WiFiNoAp= 411,
            GdbusTimeout = 412,
            SSONotLogin = 413,
            ForceUpdateCancel= 414,
            MaintenanceMode = 415
        }

        /// <summary>
        /// @brief LaunchStatusChanged EventArgs
        /// @since 4.0
        /// </summary>
        public class LaunchStatusChangedEventArgs
        {
            /// <summary>
            /// Fields rather than properties, filled by the bridge for each status callback.
            /// </summary>
            public string StoreId; ///< Application storeid
            public LanchedState State;    ///< Status when launching web application
            public LaunchedErrCode Errorcode;  ///< Error code
            public IntPtr UserData;  ///< User data
        }

        /// <summary>
        /// Underlying type is uint to match the native out parameter written by WASGetAppStatus.
        /// </summary>
        public enum AppRunningStatus : uint
        {
            STOPPED = 0,
            /// <summary>
            /// Takes the implicit value 1.
            /// </summary>
            RUNNING
        };

        /// <summary>
        /// @brief Callback for changed launch status
        /// @since 4.0
        /// </summary>
        /// <param name="EventArgs">The LaunchStatusChanged event arguments(state, id, errcode, user_data)</param>
        public delegate void LaunchStatusChangedEventHandler(LaunchStatusChangedEventArgs EventArgs);
        /// <summary>
        /// @brief LaunchStatusChanged Event for webapplication launch status
        /// @since 4.0
        /// </summary>
        public static event LaunchStatusChangedEventHandler LaunchStatusChanged;
        private const string Tag = "DownloadableApplications";
        private bool AllowUse = false;
        private Bridge bridge;
        /// <summary>
        /// Static because the bridge event and LaunchStatusChanged are both static; any instance's
        /// subscription forwards to every listener regardless of which instance sent the request.
        /// </summary>
        private static void LaunchEventNotify(LaunchStatusChangedEventArgs eventArgs)
        {
            Log.Info(Tag, string.Format("StoreId = {0} Result = {1}", eventArgs.StoreId, eventArgs.State));
            // With no subscribers the status is only logged and then dropped.
            LaunchStatusChanged?.Invoke(eventArgs);
        }

        /// <summary>
        /// @brief The AppLaunch constructor
        /// @return The pointer of AppLaunch object
        /// @since 4.0
        /// </summary>
        public AppLaunch()
        {
            bridge = Bridge.Instance;
            Log.Info(Tag, "AppLaunch in");
            // The privilege is checked once here and cached; every public method throws when it
            // was not granted, so a grant made after construction is not seen by this instance.
            AllowUse = PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform");
            // Subscribes to a static event on the shared bridge; any earlier subscription is removed
            // first, so one native status change is raised once on LaunchStatusChanged.
            Bridge.LaunchStatusChanged -= LaunchEventNotify;
            Bridge.LaunchStatusChanged += LaunchEventNotify;
        }
        /// <summary>
        /// Does not unsubscribe from the bridge, since the handler is static and shared by all
        /// instances.
        /// </summary>
        ~AppLaunch()
        {
            Log.Info(Tag, "~AppLaunch in");
        }

        /// <summary>
        /// @brief Send launch request to store technician apk
        /// @param[in] launchRequest The AppControl determined by information field
        ///                                  (appUrl,params between appUrl and "?",appId,launchParams)
        /// @exception DownLoadableAppException Exception
        /// @since 4.0
        /// </summary>
        public void SendLaunchRequest(AppControl launchRequest)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            // Logs ApplicationId before the call, so a null launchRequest throws
            // NullReferenceException here rather than a DownLoadableAppException.
            Log.Info(Tag, launchRequest.ApplicationId);
            // Uses a zero user data pointer, so events for this request carry IntPtr.Zero in
            // UserData.
            SendLaunchRequest(launchRequest, IntPtr.Zero);
        }

        /// <summary>
        /// @brief Send launch request to store technician apk
        /// @param[in] launchRequest The AppControl determined by information field
        ///                                  (appUrl,params between appUrl and "?",appId,launchParams)
        ///	@param[in] userData The User data
        /// @exception DownLoadableAppException Exception
        /// @since 4.0
        /// </summary>
        public void SendLaunchRequest(AppControl launchRequest, IntPtr userData)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            Log.Info(Tag, "LaunchWebApp");
            // The bridge's native handler is passed as the callback, so status updates arrive
            // through Bridge.LaunchStatusChanged rather than as a return value; userData comes
            // back untouched in LaunchStatusChangedEventArgs.UserData.
            int res = Interop.WASLauncherAPI.WASLaunchAppExten(launchRequest.SafeAppControlHandle, bridge.launchandler, userData);
            Log.Info(Tag, res.ToString());
            // Any nonzero result means the request never reached the service, so no status event
            // should be expected for it.
            if (res != 0)
            {
                Log.Error(Tag, string.Format("StoreId = {0} call launch fail, res = {1}", launchRequest.ApplicationId, res));
                throw new DownLoadableAppException("Send launch " + launchRequest.ApplicationId + " request to webappservice module fail, res = " + res.ToString());
            }
            else
            {
                Log.Info(Tag, string.Format("StoreId = {0} call launch ok", launchRequest.ApplicationId));
            }
        }

        /// <summary>
        /// <para>This is platform only api</para>
        /// TerminateApp terminate an app with AppId
        /// @param[in] id launching app id or storeId
        /// @exception DownLoadableAppException Exception
        /// @since 4.0
        /// </summary>
        public void TerminateApp(string id)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            // Any nonzero result is reported as the app not being launched, whatever the native
            // reason was.
            int res = Interop.WASLauncherAPI.WASTerminateApp(id);
            if (res != 0)
            {
                Log.Error(Tag, string.Format("Id = {0} is not launched,so can not terminate, res = {1}", id, res));
                throw new DownLoadableAppException(id + " app is not launched,so can not terminate, res = " + res.ToString());
            }
            else
            {
                Log.Info(Tag, string.Format("Id = {0} call teminated ok", id));
            }
        }

        /// <summary>
        /// <para>This is platform only api</para>
        /// TerminateAppWithPreload terminate an preload app with AppId
        /// @param[in] id launching app id or storeId
        /// @exception DownLoadableAppException Exception
        /// @since 4.0
        /// </summary>
        public void TerminateAppWithPreload(string id)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            // Only succeeds for apps held in a preloaded state; a nonzero result is reported as
            // not preloaded.
            int res = Interop.WASLauncherAPI.WASTerminateAppWithPreload(id);
            if (res != 0)
            {
                Log.Error(Tag, string.Format("Id = {0} is not preload,so can not terminate with preload, res = {1}", id, res));
                throw new DownLoadableAppException(id + " app is not preload,so can not terminate, res = " + res.ToString());
            }
            else
            {
                Log.Info(Tag, string.Format("Id = {0} call teminated with preload ok", id));
            }
        }

        /// <summary>
        /// <para>This is platform only api</para>
        /// TerminateAppByRuntitle terminate an app with its run title
        /// @param[in] runtitle launching app run title
        /// @exception DownLoadableAppException Exception
        /// @since 4.0
        /// </summary>
        public void TerminateAppByRuntitle(string runtitle)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            // Matches by run title rather than id.
            int res = Interop.WASLauncherAPI.WASTerminateAppByRuntitle(runtitle);
            if (res != 0)
            {
                Log.Error(Tag, string.Format("runTitle = {0} is not launched,so can not terminate with preload, res = {1}", runtitle, res));
                throw new DownLoadableAppException(runtitle + " app is not launched,so can not terminate, res = " + res.ToString());
            }
            else
            {
                Log.Info(Tag, string.Format("runTitle = {0} call teminated with preload ok", runtitle));
            }
        }

        /// <summary>
        /// @brief Get a app running state
        /// @param[in] id The storeId
        /// @param[out] status The app running status
        /// @exception DownLoadableAppException Exception
        /// @since 4.0
        /// </summary>
        public void GetAppStatus(string id, out AppRunningStatus status)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            // Status is written by the native call even on failure, but the exception means
            // callers never see it then.
            int res = Interop.WASLauncherAPI.WASGetAppStatus(id, out status);
            if (res != 0)
            {
                // Every nonzero result is reported as not installed.
                Log.Error(Tag, string.Format("id = {0} app is not installed, res = {1}", id, res));
                throw new DownLoadableAppException(id + " app is not installed, res = " + res.ToString());
            }
            else
            {
                Log.Info(Tag, string.Format("id = {0} status {1}", id, status));
            }
        }

        /// <summary>
        /// @brief Get a current showing app storeId(if two more apps running, the showing one)
        /// @param[out] storeid The running app of storeId
        /// @exception DownLoadableAppException Exception
        /// @since 4.0
        /// </summary>
        public void GetCurrentShowingApp(out string storeid)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            IntPtr ptr;
            int res = Interop.WASLauncherAPI.WASGetCurrentShowingApp(out ptr);
            if (res != 0)
            {
                Log.Error(Tag, string.Format("get current showing app fail, res {0}", res));
                throw new DownLoadableAppException("get current showing app fail, res = " + res.ToString());
            }
            // The native call hands back an allocated string; it is copied into managed memory
            // first and only then freed, so freeing earlier would read released memory. A null
            // pointer yields a null storeid and skips the free.
            storeid = Marshal.PtrToStringAuto(ptr);
            Log.Info(Tag, string.Format("storeid = {0} is running", storeid));
            if (ptr != IntPtr.Zero)
            {
                Interop.Libc.Free(ptr);
            }
        }
    }
}
