using System;
using System.Runtime.InteropServices;

using Tizen.Applications;
using Tizen.TV.System;

namespace Tizen.TV.Application.Android
{
    /// <summary>
    /// Provides information of the current context or environment information for your Android applications.
    /// </summary>
    /// <since_tizen> TV-M3 </since_tizen>
    public static class AppContext
    {
        /// <summary>
        /// contains log tag for written by dlog.
        /// </summary>
        static readonly string LogTag = "CSAPI_ANDROID_APPFW";

        /// <summary>
        /// contains object for thread safety
        /// </summary>
        static readonly object thisLock = new object();

        /// <summary>
        /// contains last android application id vconf key
        /// </summary>
        const string lastAndroidApplicationIdKey = "db/appfw/last_android_appid";

        /// <summary>
        /// contains android launcher application id
        /// </summary>
        const string androidLauncherApplicationId = "com.quavilor.tv.android-launcher";

        /// <summary>
        /// contains current android application id
        /// </summary>
        static string _currentAndroidApplicationId;

        /// <summary>
        /// The current ID is read before the privilege check, so the launcher state and vconf key
        /// are queried even when the check then throws and the type fails to initialize.
        /// </summary>
        static AppContext()
        {
            _currentAndroidApplicationId = GetCurrentAndroidApplicationId();
            PrivilegeUtil.CheckPrivilege(PrivilegeUtil.PLATFORM_PRIVILEGE);
        }

        /// <summary>
        /// Gets the current Android application ID.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>A string containing the current Android application ID,
        /// or empty string if the resumed application is not Android-based or no Android application is resumed.</returns>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static string GetCurrentAndroidApplicationId()
        {
            try
            {
                // Only the launcher's own state is checked; a guest app counts as current only
                // while the launcher is in the foreground.
                if (GetAppState(androidLauncherApplicationId) != ApplicationRunningContext.AppState.Foreground)
                {
                    return string.Empty;
                }
            }
            catch (Exception e)
            {
                // Only the message is kept; the original exception type and stack trace are
                // dropped.
                throw new InvalidOperationException(e.Message);
            }

            // Reached only when the launcher is in the foreground; the vconf value may still be
            // empty, and then empty is returned.
            return GetLastAndroidApplicationId();
        }

        /// <summary>
        /// Occurs when the current Android application is changed.
        /// </summary>
        /// <since_tizen> TV-M3 </since_tizen>
        public static event EventHandler<CurrentAndroidApplicationChangedEventArgs> CurrentAndroidApplicationChanged
        {
            add
            {
                // The lock covers both the null check and the add, so two racing subscribers
                // cannot both register the native listeners.
                lock (thisLock)
                {
                    // A null handler list means no subscriber yet, so the native listeners are set
                    // up only on the first add.
                    if (currentAndroidApplicationChangedHandlers == null)
                    {
                        RegisterCurrentAndroidApplicationChangedHandlers();
                    }
                    currentAndroidApplicationChangedHandlers += value;
                }
            }
            remove
            {
                lock (thisLock)
                {
                    // Removing a handler that was never added leaves the list unchanged; if it was
                    // already null, the native listeners are unregistered again.
                    currentAndroidApplicationChangedHandlers -= value;
                    // Native listeners are dropped only once the last subscriber is removed.
                    if (currentAndroidApplicationChangedHandlers == null)
                    {
                        UnregisterCurrentAndroidApplicationChangedHandlers();
                    }
                }
            }
        }

        /// <summary>
        /// Contains event handlers of CurrentAndroidApplicationChanged event.
        /// </summary>
        static event EventHandler<CurrentAndroidApplicationChangedEventArgs> currentAndroidApplicationChangedHandlers;

        /// <summary>
        /// Contains event handler of AppStateChanged event.
        /// </summary>
        static event EventHandler<AppStateChangeEventArgs> appStateChangedHandler;

        /// <summary>
        /// Registers the event handlers that detects when the current Android application is changed.
        /// </summary>
        static void RegisterCurrentAndroidApplicationChangedHandlers()
        {
            // A failed vconf registration is only logged; app state changes are still wired up, so
            // events can still come from launcher resume and pause.
            int ret = Vconf.NotifyKeyChanged(lastAndroidApplicationIdKey, OnLastAndroidApplicationChanged, IntPtr.Zero);
            if (ret != 0)
            {
                Log.Error(LogTag, $"[{ret}]failed to notify {lastAndroidApplicationIdKey} changed");
            }

            // The same delegate instance is reused, so the later -= removes exactly what += added.
            if (appStateChangedHandler == null)
            {
                appStateChangedHandler = new EventHandler<AppStateChangeEventArgs>(OnAppStateChanged);
            }
            AppManagerExtension.appStateChanged += appStateChangedHandler;
        }

        /// <summary>
        /// Unregisters the event handlers that detects when the current Android application is changed.
        /// </summary>
        static void UnregisterCurrentAndroidApplicationChangedHandlers()
        {
            // The app state handler is detached before the vconf watch, the reverse of the
            // register order.
            AppManagerExtension.appStateChanged -= appStateChangedHandler;

            int ret = Vconf.IgnoreKeyChanged(lastAndroidApplicationIdKey, OnLastAndroidApplicationChanged);
            if (ret != 0)
            {
                Log.Error(LogTag, $"[{ret}]failed to ignore {lastAndroidApplicationIdKey} changed");
            }
        }

        /// <summary>
        /// Event handler for the AppManagerExtension app state changed event.
        /// </summary>
        /// <param name="sender"> The source of the event.</param>
        /// <param name="e">The <see cref="AppStateChangeEventArgs"/>instance containing the event data.</param>
        static void OnAppStateChanged(object sender, AppStateChangeEventArgs e)
        {
            string lastID = null;
            try
            {
                // State changes for every process come through here; any pid that cannot be
                // resolved is dropped after logging.
                lastID = ApplicationManager.GetAppId(e.Pid);
            }
            catch (Exception exception)
            {
                Log.Error(LogTag, exception.Message);
                return;
            }

            if (string.IsNullOrEmpty(lastID))
            {
                return;
            }

            // Only launcher transitions matter; the guest apps themselves are not tracked by pid.
            if (!lastID.Equals(androidLauncherApplicationId))
            {
                return;
            }

            // Resumed re-reads the vconf key, because the key may have changed while the launcher
            // was in the background and the vconf callback ignored it.
            if (e.State == AppManagerExtension.AppState.Resumed)
            {
                CurrentAndroidApplicationId = GetLastAndroidApplicationId();
            }
            else if (e.State == AppManagerExtension.AppState.Paused)
            {
                // Paused clears the current ID, which raises the event with an empty
                // ApplicationId.
                CurrentAndroidApplicationId = string.Empty;
            }
        }

        /// <summary>
        /// Event handler for the vconf notified.
        /// </summary>
        /// <param name="node">The notified key node.</param>
        /// <param name="userData">User data.</param>
        static void OnLastAndroidApplicationChanged(IntPtr node, IntPtr userData)
        {
            try
            {
                // Key changes are ignored while the launcher is not in the foreground; the value
                // is picked up again on the next resume.
                if (GetAppState(androidLauncherApplicationId) != ApplicationRunningContext.AppState.Foreground)
                {
                    return;
                }
                var keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string id = Vconf.KeynodeGetStr(ref keyNode);
                // An empty key value never clears the current ID here; only a launcher pause does
                // that.
                if (id.Length == 0)
                {
                    return;
                }

                CurrentAndroidApplicationId = id;
            }
            catch (Exception exception)
            {
                Log.Error(LogTag, exception.Message);
            }
        }

        /// <summary>
        /// This method get Last running Android Application Id in vconf db.
        /// </summary>
        /// <returns>Gets the last running Android application ID in vconf DB.</returns>
        static string GetLastAndroidApplicationId()
        {
            try
            {
                string id = Vconf.GetString(lastAndroidApplicationIdKey);
                // Any empty value, including a failed read that throws, is returned as
                // string.Empty, so callers never get null.
                if (id.Length == 0)
                {
                    return string.Empty;
                }

                return id;
            }
            catch (Exception e)
            {
                Log.Error(LogTag, e.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the current Android application state.
        /// </summary>
        /// <param name="applicationId">Application Id</param>
        /// <returns>AppState of current android application.</returns>
        static ApplicationRunningContext.AppState GetAppState(string applicationId)
        {
            ApplicationRunningContext context = null;
            ApplicationRunningContext.AppState result = ApplicationRunningContext.AppState.Undefined;
            try
            {
                // A state read that throws is logged and reported as Undefined, which callers
                // treat as not in the foreground.
                context = new ApplicationRunningContext(applicationId);
                result = context.State;
            }
            catch (Exception e)
            {
                Log.Error(LogTag, e.Message);
            }
            finally
            {
                // The context is disposed on every path, including a failed state read.
                if (context != null)
                {
                    context.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Gets or sets current android application Id.
        /// </summary>
        static string CurrentAndroidApplicationId
        {
            get { return _currentAndroidApplicationId; }
            set
            {
                // Setting the same value is a no-op, so repeated resumes with an unchanged ID
                // raise no event.
                if (CurrentAndroidApplicationId == value)
                {
                    return;
                }

                CurrentAndroidApplicationChangedEventArgs args = new CurrentAndroidApplicationChangedEventArgs()
                {
                    ApplicationId = value
                };

                // Handlers run under the same lock as subscribe and unsubscribe, so a handler that
                // subscribes from another thread waits; the same thread can re-enter.
                lock (thisLock)
                {
                    currentAndroidApplicationChangedHandlers?.Invoke(null, args);
                }
                // The field is written only after the handlers return, so a handler reading
                // CurrentAndroidApplicationId still sees the old value.
                _currentAndroidApplicationId = value;
            }
        }
    }
}
