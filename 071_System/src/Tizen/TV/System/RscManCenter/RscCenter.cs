/*
 * Managed front end to a native resource center: static calls set resource policy, audio focus,
 * app-to-zone assignments, best-quality zone switching and layout state, and read the multiview
 * zone list. Each public static method first checks one platform privilege through a shared
 * Cynara-backed PrivilegeUtil instance and throws MethodAccessException when the check is denied;
 * event subscription is not checked. RscAppList gathers zone-to-app pairs and builds a native list
 * only when a policy setter needs it, and the setter frees that list right after the call. Three
 * events wrap native callbacks: the first handler added registers one static listener, the last
 * one removed unregisters it, and a shared lock guards both steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Tizen.TV.Security.Privilege;
using System.IO;
using static Interop.RscCenter;

namespace Tizen.TV.System.RscManCenter
{
    /// <summary>
    /// Sends messages to InternalLog under one fixed tag; the caller-info attributes fill in file,
    /// member and line, so callers pass only the text.
    /// </summary>
    internal class Logger
    {
        private const string LogTag = "RSC_CENTER_API_CS";

        public static void Info(string log, [global::System.Runtime.CompilerServices.CallerFilePath] string file = null, [global::System.Runtime.CompilerServices.CallerMemberName] string member = null, [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            InternalLog.Info(Logger.LogTag, log, file, member, line);

        }
    }

    /// <summary>
    /// Holds the zone id from the native audio focus callback and the user-data pointer passed back
    /// with it; registration here passes IntPtr.Zero as user data.
    /// </summary>
    public class RscAudioFocusEventArgs : EventArgs
    {
        public int zone_id { get; internal set; }
        public IntPtr UserData { get; internal set; }

    }
    /// <summary>
    /// providing the maximum resolution for each video task. 
    /// </summary>
    public class RscMaxResolutionChangedEventArgs : EventArgs
    {
        public string AppId { get; internal set; }
        public Int32 Width { get; internal set; }
        public Int32 Height { get; internal set; }
        public Int32 Framerate { get; internal set; }
    }

    /// <summary>
    /// The listener normalizes result before it is stored here: any non-negative native value
    /// becomes 0 and negative values pass through.
    /// </summary>
    public class RscBestQualityZoneSwitchedEventArgs : EventArgs
    {
        public int prev_zone_id { get; internal set; }
        public int cur_zone_id { get; internal set; }
        public int result { get; internal set; }
        public IntPtr UserData { get; internal set; }
    }


    /// <summary>
    /// Snapshot of one native zone handle: the id and app id are copied into managed fields once,
    /// in the constructor. If reading the id fails, both keep their defaults, 0 and null.
    /// </summary>
    public class RscZone
    {
        private  int zoneId;
        private  string appId;

        /// <summary>
        /// Scans byte by byte to the terminating NUL, copies that many bytes and decodes them as
        /// UTF-8; for bytes 'a', 'b', 0 len becomes 2 and the result is "ab". A null pointer and an
        /// empty string both yield "".
        /// </summary>
        private static string PtrToStringUtf8(IntPtr ptr) // ptr is nul-terminated
        {
            if (ptr == IntPtr.Zero)
            {
                return "";
            }

            int len = 0;
            while (Marshal.ReadByte(ptr, len) != 0) len++;
            if (len == 0)
            {
                return "";
            }
            byte[] array = new byte[len];
            Marshal.Copy(ptr, array, 0, len);
            return Encoding.UTF8.GetString(array);
        }
        /// <summary>
        /// When rc_get_zone_id fails it logs and returns early, so the app id is never fetched for
        /// that handle.
        /// </summary>
        internal RscZone(IntPtr zPtr)
        {
            int outZoneId = 0;
            int ret = Interop.RscCenter.rc_get_zone_id(zPtr, out outZoneId);
            if (ret != 0)
            {
                Logger.Info("rc_get_zone_id Fails");
                return;
            }

            zoneId = outZoneId;

            IntPtr appIdPtr = Interop.RscCenter.rc_zone_get_app_id(zPtr);
            appId = PtrToStringUtf8(appIdPtr);

            Logger.Info("zone id: " + zoneId + ", app id : " + appId);

        }

        public int GetZoneId()
        {
            return this.zoneId;
        }
        public string GetAppId()
        {
            return this.appId;
        }

    }

    /// <summary>
    /// Collects zone-id to app-id pairs in a Dictionary and turns them into a native list only when
    /// a policy call asks for one; the native handle stays cached in appList until FreeAppList
    /// releases it.
    /// </summary>
    public class RscAppList
    {
        private Dictionary<int, string> apps;

        private IntPtr appList;
        internal RscAppList()
        {
            apps = new Dictionary<int, string>();
            appList = IntPtr.Zero;

        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException for a zone id already present, so each zone
        /// holds at most one app; a second AddApp for zone 2 throws instead of replacing the first
        /// entry.
        /// </summary>
        public void AddApp(int zoneId, string appId)
        {

            Logger.Info("zone id: " + zoneId + ", app id : " + appId);
            apps.Add(zoneId, appId);
            Logger.Info("zone id: " + zoneId + ", app id : " + appId + " done");

        }
        /// <summary>
        /// Returns the cached handle if one exists, so apps added after a build and before
        /// FreeAppList are not in that native list. Otherwise it creates a new native list and
        /// copies every pair into it.
        /// </summary>
        private IntPtr BuildAppList()
        {
            if (appList != IntPtr.Zero)
                return appList;

            appList = Interop.RscCenter.rc_app_list_create_new();

            foreach (KeyValuePair<int, string> entry in apps)
            {
                Interop.RscCenter.rc_app_list_add(appList, entry.Key, entry.Value);
            }

            return appList;
        }

        internal IntPtr GetAppList()
        {
            return BuildAppList();
        }

        /// <summary>
        /// Resetting the field to IntPtr.Zero makes a repeated call do nothing and makes the next
        /// GetAppList build a fresh list.
        /// </summary>
        internal void FreeAppList()
        {
            if (appList == IntPtr.Zero)
                return;

            Interop.RscCenter.rc_app_list_free(appList);
            appList = IntPtr.Zero;
        }

    }

    public class RscCenter
    {
        /// <summary>
        /// Runs Cynara checks for the current process: the SMACK label is read from
        /// /proc/self/attr/current, the uid comes from Cynara and the client session is empty.
        /// </summary>
        internal class PrivilegeUtil
        {
            private string smackLabel;
            private string uid;
            private string clientSession;

            /// <summary>
            /// Throws IOException when Cynara cannot initialize. Because this runs from the static
            /// privUtil initializer, that failure reaches callers as a TypeInitializationException
            /// on the first privilege check.
            /// </summary>
            internal PrivilegeUtil()
            {
                if (Cynara.CynaraInitialize(false) != 0)
                    throw new IOException("Cynara initialization failed");

                smackLabel = File.ReadAllText("/proc/self/attr/current");
                uid = Cynara.GetUid();
                clientSession = "";
            }

            /// <summary>
            /// Pairs CynaraFinish with the CynaraInitialize call made in the constructor.
            /// </summary>
            ~PrivilegeUtil()
            {
                Cynara.CynaraFinish();
            }

            /// <summary>
            /// Any Cynara result other than access allowed, error codes included, counts as a
            /// denial.
            /// </summary>
            public bool IsAllowed(string privilegeName)
            {
                int ret;

                Logger.Info("IsAllowed " + privilegeName);

                ret = Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName);
                if (ret != Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Every static check goes through the single privUtil instance.
            /// </summary>
            public static bool IsAllowedStatic(string privilegeName)
            {
                return privUtil.IsAllowed(privilegeName);
            }

            /// <summary>
            /// Created with PrivilegeUtil's static state, so Cynara is set up once, before the
            /// first check runs.
            /// </summary>
            private static PrivilegeUtil privUtil = new PrivilegeUtil();

        }
        /// <summary>
        /// A null delegate maps to IntPtr.Zero. Otherwise the pointer stays usable only while the
        /// delegate is reachable, which is why each listener below is kept in a static field.
        /// </summary>
        internal static IntPtr DelegateToPtr(Delegate callback)
        {
            return callback == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(callback);
        }

        /// <summary>
        /// This privilege gates every public method of RscCenter, and a denied check throws
        /// MethodAccessException with the privilege name as its message.
        /// </summary>
        private static string PlatformPrivilege = "http://tizen.org/privilege/internal/default/platform";
        /// <summary>
        /// Checks the privilege before the native call and returns the native code unchanged.
        /// </summary>
        public static int SetResourcePolicy(rc_rsc_policy_e policy)
        {
            Logger.Info("set resource policy " + policy);

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_set_resource_policy_internal(policy);

            Logger.Info("set resource policy " + policy + " done");

            return ret;
        }


        /// <summary>
        /// Nothing native is allocated here; the native list is built only when the result is
        /// passed to a policy setter.
        /// </summary>
        public static RscAppList GetEmptyAppList()
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }

            return new RscAppList();
        }

        /// <summary>
        /// Builds the native list or reuses a cached one, passes it to native code, then frees it,
        /// so the same RscAppList can be rebuilt on a later call. A null appList throws
        /// NullReferenceException once the privilege check has passed.
        /// </summary>
        public static int SetResourcePolicy(rc_rsc_policy_e policy, RscAppList appList)
        {

            Logger.Info("set resource policy " + policy);

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }


            IntPtr pAppList = appList.GetAppList();
            int ret = Interop.RscCenter.rc_set_resource_policy_app_zone_info(policy, pAppList);

            // free after set policy
            appList.FreeAppList();

            Logger.Info("set resource policy " + policy + " done");

            return ret;
        }

        /// <summary>
        /// Returns the native result code directly.
        /// </summary>
        public static int SetAudioFocus(int zone_id)
        {

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_set_audio_focus(zone_id);
        }

        /// <summary>
        /// Forwards the zone id that was read when the RscZone was constructed.
        /// </summary>
        public static int SetAudioFocus(RscZone zone)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_set_audio_focus(zone.GetZoneId());
        }

        /// <summary>
        /// A denied caller gets an exception, and zone_id is written only by the native call after
        /// the check passes.
        /// </summary>
        public static int GetAudioFocus(out int zone_id)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_get_audio_focus(out zone_id);
        }

        /// <summary>
        /// Gets the multiview zone list handle through a pointer-sized buffer, walks it with
        /// rc_get_next_zone until that returns nonzero, wraps each zone handle in an RscZone, and
        /// then frees the native list. Returns null when the list cannot be fetched and an empty
        /// list when the first step already ends; unsafe is needed for sizeof(IntPtr).
        /// </summary>
        public static unsafe List<RscZone> GetZoneList()
        {

            List<RscZone> ZoneList = new List<RscZone>();
            // Each buffer holds one pointer written by native code, and both are allocated before
            // the privilege check.
            IntPtr iter = Marshal.AllocHGlobal(sizeof(IntPtr));
            IntPtr zone = Marshal.AllocHGlobal(sizeof(IntPtr));

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }

            int rsult = Interop.RscCenter.rc_get_multiview_zone_list(zone);
            if (rsult != 0)
            {
                Logger.Info("Native Fails");
                Marshal.FreeHGlobal(zone);
                Marshal.FreeHGlobal(iter);
                return null;
            }

            Marshal.FreeHGlobal(iter);
            // Reads the handle that native code stored in the buffer; from here on iter refers to
            // native memory, not to an HGlobal block.
            iter = (IntPtr)Marshal.PtrToStructure(zone, typeof(IntPtr));
            Marshal.FreeHGlobal(zone);

            while (true)
            {
                // A fresh pointer-sized slot for each step receives the next zone handle and is
                // freed once the handle has been copied.
                IntPtr cZone = Marshal.AllocHGlobal(sizeof(IntPtr));
                if (Interop.RscCenter.rc_get_next_zone(iter, cZone) != 0)
                {
                    Marshal.FreeHGlobal(cZone);
                    break;
                }

                // RscZone copies the id and the app id into managed values at once, so the
                // snapshot stays valid after rc_free_zone_list below.
                RscZone item = new RscZone((IntPtr)(Marshal.PtrToStructure(cZone, typeof(IntPtr))));
                Marshal.FreeHGlobal(cZone);
                ZoneList.Add(item);
            }

            // Runs only after every zone has been read.
            Interop.RscCenter.rc_free_zone_list(iter);
            return ZoneList;
        }

        /// <summary>
        /// The "done" log is written before the native call, so it marks that the privilege check
        /// passed, not the native outcome.
        /// </summary>
        public static int SetAppZoneInfo(string app_id, int zone_id)
        {
            Logger.Info("SetAppZoneInfo ::" + app_id);

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("SetAppZoneInfo done ::" + app_id);

            return Interop.RscCenter.rc_set_app_zone_info(app_id, zone_id);
        }

        /// <summary>
        /// Dereferences zone for its id, so a null zone throws NullReferenceException after the
        /// check; the other RscZone overloads behave the same.
        /// </summary>
        public static int SetAppZoneInfo(string app_id, RscZone zone)
        {
            Logger.Info("SetAppZoneInfo ::" + app_id);
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("SetAppZoneInfo done ::" + app_id);

            return Interop.RscCenter.rc_set_app_zone_info(app_id, zone.GetZoneId());
        }

        /// <summary>
        /// Same shape as SetAppZoneInfo but calls the native removable variant.
        /// </summary>
        public static int SetRemovableAppZoneInfo(string app_id, int zone_id)
        {
            Logger.Info("SetRemovableAppZoneInfo ::" + app_id);
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("SetRemovableAppZoneInfo done ::" + app_id);

            return Interop.RscCenter.rc_set_removable_app_zone_info(app_id, zone_id);
        }

        public static int ClearRemovableAppZoneInfo()
        {
            Logger.Info("ClearRemovableAppZoneInfo");
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_clear_removable_app_zone_info();
        }

        public static int RemoveAppZoneInfo(string app_id, RscZone zone)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_remove_app_zone_info(app_id, zone.GetZoneId());
        }

        public static int SetPreAssignedAppZoneInfo(string app_id, RscZone zone)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }
            return Interop.RscCenter.rc_set_pre_assigned_app_zone_info(app_id, zone.GetZoneId());
        }
        /// <summary>
        /// Uses the same build, pass and free sequence as SetResourcePolicy with an app list.
        /// </summary>
        public static int SetPreAssignedAppList(RscAppList appList)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }
            IntPtr pAppList = appList.GetAppList();

            int ret = Interop.RscCenter.rc_set_pre_assigned_app_list(pAppList);
            appList.FreeAppList();

            return ret;
        }

        /// <summary>
        /// Any non-negative native result, for example 1, is reported as 0, while negative codes
        /// come back unchanged; the switched callback normalizes its result the same way.
        /// </summary>
        public static int SwitchBestQualityZone(RscZone cur_zone, RscZone next_zone)
        {

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }
            int nFlag = Interop.RscCenter.rc_switch_best_quality_zone(cur_zone.GetZoneId(), next_zone.GetZoneId());
            return nFlag >= 0 ? 0 : nFlag;
        }

        public static int RestoreBestQualityZone()
        {

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }
            return Interop.RscCenter.rc_restore_best_quality_zone();
        }

        public static int NotifyLayoutState(RCLayoutState state)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }
            return Interop.RscCenter.rc_notify_layout_state(state);
        }


        /// <summary>
        /// Keeps the native-callable delegate reachable while it is registered, so the function
        /// pointer held by native code stays valid.
        /// </summary>
        private static RscAudioFocusChangedCb RscAudioFocusEventListener;
        private static event EventHandler<RscAudioFocusEventArgs> RscAudioFocusHandlers;
        /// <summary>
        /// One lock serializes add and remove for all three events, so native registration and
        /// unregistration never interleave with changes to a handler list.
        /// </summary>
        private static readonly object _eventLock = new object();

        /// <summary>
        /// service sets audio focus to one of zone entering or exiting full screen zone.
        /// </summary>
        public static event EventHandler<RscAudioFocusEventArgs> RscAudioFocusCb
        {
            add
            {
                // The native callback is registered only when the first handler is added and
                // unregistered when the last one is removed, under a lock.
                lock (_eventLock)
                {
                    if (RscAudioFocusHandlers == null)
                    {
                        StartAudioFocusRegister();
                    }
                    RscAudioFocusHandlers += value;
                }
            }
            remove
            {
                lock (_eventLock)
                {
                    // Removing a handler while none are subscribed leaves the list null and still
                    // calls the stop routine.
                    RscAudioFocusHandlers -= value;
                    if (RscAudioFocusHandlers == null)
                    {
                        StopAudioFocusRegister();
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new listener each time the first handler subscribes. The listener reads
        /// RscAudioFocusHandlers when it fires, so handlers added later are called without
        /// registering again, and the sender passed is null.
        /// </summary>
        private static void StartAudioFocusRegister()
        {
            RscAudioFocusEventListener = (zone_id, userData) =>
            {
                RscAudioFocusEventArgs arg = new RscAudioFocusEventArgs() { zone_id = zone_id, UserData = userData};
                RscAudioFocusHandlers?.Invoke(null, arg);

            };

            // Any registration exception is rethrown as a plain Exception carrying only the
            // message. Since this happens before the handler is added, the handler list stays null
            // and the next add tries to register again.
            try
            {
                Interop.RscCenter.rc_register_audio_focus_changed_callback(DelegateToPtr(RscAudioFocusEventListener), IntPtr.Zero);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

        }
        /// <summary>
        /// Derives the pointer from the stored listener, the same delegate instance that was
        /// registered.
        /// </summary>
        private static void StopAudioFocusRegister()
        {
            try
            {
                Interop.RscCenter.rc_unregister_audio_focus_changed_callback(DelegateToPtr(RscAudioFocusEventListener));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }


        /// <summary>
        /// Same role as the audio focus listener field, for the best-quality zone callback.
        /// </summary>
        private static RscBestQualityZoneSwitchedCb RscBestQualityZoneEventListener;
        private static event EventHandler<RscBestQualityZoneSwitchedEventArgs> RscBestQualityZoneHandlers;

        /// <summary>
        /// service supports to inform the changed best quality zone.
        /// </summary>
        public static event EventHandler<RscBestQualityZoneSwitchedEventArgs> RscBestQualityZoneCb
        {
            add
            {
                lock (_eventLock)
                {
                    if (RscBestQualityZoneHandlers == null)
                    {
                        StartBestQualityZoneRegister();
                    }
                    RscBestQualityZoneHandlers += value;
                }
            }
            remove
            {
                lock (_eventLock)
                {
                    RscBestQualityZoneHandlers -= value;
                    if (RscBestQualityZoneHandlers == null)
                    {
                        StopBestQualityZoneRegister();
                    }
                }
            }
        }

        private static void StartBestQualityZoneRegister()
        {
            // Normalizes result as SwitchBestQualityZone does: 3 becomes 0 and -5 stays -5.
            RscBestQualityZoneEventListener = (prev_zone_id, cur_zone_id, result, userData) =>
            {
                RscBestQualityZoneSwitchedEventArgs arg = new RscBestQualityZoneSwitchedEventArgs() { prev_zone_id = prev_zone_id, cur_zone_id = cur_zone_id, result = result >= 0 ? 0 : result, UserData = userData};
                RscBestQualityZoneHandlers?.Invoke(null, arg);
            };

            try
            {
                Interop.RscCenter.rc_register_best_quality_zone_switched_callback(DelegateToPtr(RscBestQualityZoneEventListener), IntPtr.Zero);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

        }
        private static void StopBestQualityZoneRegister()
        {
            try
            {
                Interop.RscCenter.rc_unregister_best_quality_zone_switched_callback(DelegateToPtr(RscBestQualityZoneEventListener));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Read by both the registration and the unregistration of the max-resolution callback, and
        /// empty until SetApplicationId is called.
        /// </summary>
        private static string ApplicationId = string.Empty;

        /// <summary>
        /// Set this before the first subscription and keep it while handlers are subscribed,
        /// because registering and unregistering both read the current value.
        /// </summary>
        public static void SetApplicationId(string AppId)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new global::System.MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("Application Id (" + ApplicationId + " > " + AppId + " )");
            ApplicationId = AppId;
        }




        /// <summary>
        /// Holds the max-resolution listener for as long as it stays registered with native code.
        /// </summary>
        private static RscMaxResolutionChangedCb RscMaxResolutionChangedEventListener;
        private static event EventHandler<RscMaxResolutionChangedEventArgs> RscMaxResolutionChangedHandlers;

        /// <summary>
        /// register the run-time information for input video resolutions and the maximum output resolution. 
        /// If input resolution exceeds maximum video resolution, input video data was down-scaled. 
        /// Application can monitor the down-scaling condition during VIDEO playing and update the maximum resolution information. 
        /// The service will provide new maximum resolution value to update the graphic quality, if it is needed.
        /// 
        /// Before adding the call back APP_ID needed to be set
        /// ex) 
        /// RscCenter.SetApplicationId("YOUR_APP_ID");
        /// RscCenter.RscMaxResolutionChanged += MaxResolutionChangedCb;
        /// 
        /// </summary>
        public static event EventHandler<RscMaxResolutionChangedEventArgs> RscMaxResolutionChanged
        {
            add
            {
                // Without an application id the add is dropped with only a log entry: the handler
                // is not stored and no exception is raised.
                if (String.IsNullOrEmpty(ApplicationId))
                {
                    Logger.Info("Application id is not set yet");
                    return;
                }

                lock (_eventLock)
                {
                    if (RscMaxResolutionChangedHandlers == null)
                    {
                        StartMaxResolutionChangedRegister();
                    }
                    RscMaxResolutionChangedHandlers += value;
                }
            }
            remove
            {
                lock (_eventLock)
                {
                    RscMaxResolutionChangedHandlers -= value;
                    if (RscMaxResolutionChangedHandlers == null)
                    {
                        StopMaxResolutionChangedRegister();
                    }
                }
            }

        }

        private static void StartMaxResolutionChangedRegister()
        {
            // The native string argument arrives as a managed string, and the listener copies it
            // with the three ints into the event args, passing null as sender.
            RscMaxResolutionChangedEventListener = (AppId, Width, Height, Framerate) =>
            {
                RscMaxResolutionChangedEventArgs arg = new RscMaxResolutionChangedEventArgs() { AppId = AppId, Width = Width, Height = Height, Framerate = Framerate };
                RscMaxResolutionChangedHandlers?.Invoke(null, arg);
            };

            try
            {
                // Registration is keyed by ApplicationId and passes IntPtr.Zero as user data.
                Interop.RscCenter.rc_register_max_video_resolution_changed_callback(ApplicationId, DelegateToPtr(RscMaxResolutionChangedEventListener), IntPtr.Zero);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

        }
        private static void StopMaxResolutionChangedRegister()
        {
            try
            {
                // Unregisters under the current ApplicationId, together with the pointer of the
                // stored listener.
                Interop.RscCenter.rc_unregister_max_video_resolution_changed_callback(ApplicationId, DelegateToPtr(RscMaxResolutionChangedEventListener));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }

}
