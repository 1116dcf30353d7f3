using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.System.RscMgr
{
    /// <export_api>
    /// <summary>
    /// RscManager provides resource manager class to control engine specific resources
    /// </summary>
    /// <exclude_vars>
    /// <var>Tizen.TV.System.RscMgr.RscManager.PrivilegeUtil</var>
    /// <var>Tizen.TV.System.RscMgr.RscManager.StateChangeCallBack</var>
    /// <var>Tizen.TV.System.RscMgr.RscManager._locker</var>
    /// <var>Tizen.TV.System.RscMgr.RscManager.PlatformPrivilege</var>
    /// </exclude_vars>
    public partial class RscManager
    {
        /// <summary>
        /// Checks each caller against the platform privilege through Cynara, using this process's
        /// SMACK label and UID. One shared instance is built when the class is first used, so a
        /// failed Cynara start surfaces as a type initialization error on the first privilege
        /// check.
        /// </summary>
        internal class PrivilegeUtil
        {
            private string smackLabel;
            private string uid;
            private string clientSession;
            /// <summary>
            /// Static initializer runs once per process. If it throws, every later call to
            /// IsAllowedStatic fails the same way instead of retrying.
            /// </summary>
            private static PrivilegeUtil privUtil = new PrivilegeUtil();

            /// <summary>
            /// Order matters: Cynara must be initialized before GetUid and CynaraCheck are used,
            /// and the label file must be readable or the constructor throws.
            /// </summary>
            internal PrivilegeUtil()
            {
                if (Cynara.CynaraInitialize(false) != (int)Cynara.CynaraError.None)
                    throw new IOException("Cynara initialization failed");

                // Get the context from SMACK label
                smackLabel = File.ReadAllText("/proc/self/attr/current");

                // Get UID of current process
                uid = Cynara.GetUid();

                // This session means client session ID must be unique from process
                // This can be identified with any identical IDs in a process
                // Ex. mainloop().loop()
                // This session is transferred to Cynata server
                clientSession = "";
            }

            /// <summary>
            /// Releases the Cynara connection when the shared instance is finalized. Since the
            /// instance is static, this normally happens only at process shutdown.
            /// </summary>
            ~PrivilegeUtil()
            {
                Cynara.CynaraFinish();
            }

            public bool IsAllowed(string privilegeName)
            {
                // Any result other than Allow, including error codes, counts as denial, so a
                // Cynara failure never grants access.
                var retval = Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName);
                if (retval != (int)Cynara.CynaraResult.Allow)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            public static bool IsAllowedStatic(string privilegeName) => privUtil.IsAllowed(privilegeName);
        }

        /// <summary>
        /// The delegate that is used when notifying about the changes in resource state.
        /// </summary>
        /// <remarks>
        /// The <paramref name="state"/> is the newly returned resource_state_h object that holds the
        /// category, device id and state info of the resource. The type of <paramref name="userData"/> is IntPtr.
        /// </remarks>
        public delegate void StateChangeCb(IntPtr state, IntPtr userData);
        /// <summary>
        /// Maps each category to the set of registered callbacks. Holding the delegate here keeps
        /// it reachable while native code may still call it; without this entry the garbage
        /// collector could collect a delegate passed only to native code.
        /// </summary>
        private static Dictionary<RmRscCategory, Dictionary<StateChangeCb, StateChangeCb>> StateChangeCallBack
              = new Dictionary<RmRscCategory, Dictionary<StateChangeCb, StateChangeCb>>();
        /// <summary>
        /// Guards StateChangeCallBack. Subscribe and unsubscribe can run on different threads, and
        /// Dictionary is not thread safe.
        /// </summary>
        private static readonly object _locker = new object();

        private static string PlatformPrivilege = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>
        /// Get the category ID from a given resource
        /// </summary>
        /// <remarks>
        /// This API gets the resource category ID from a conflicted resource
        /// </remarks>
        /// <param name="rsc">Conflicted resource rm_conflict_resource_h</param>
        /// <returns>Category ID or negtive value on error</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int ConflictGetCategoryId(IntPtr rsc)
        {
            // Every public entry point repeats this check before logging or touching native code,
            // so an unauthorized caller gets MethodAccessException and no native call is made.
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg rsc: "+rsc);

            return Interop.RscManager.rm_conflict_get_category_id(rsc);
        }

        /// <summary>
        /// Get the device ID from a given resource
        /// </summary>
        /// <remarks>
        /// This API gets a device ID from a conflicted resource.
        /// </remarks>
        /// <param name="rsc">Conflicted resource (@c rm_conflict_resource_h)</param>
        /// <returns>Device ID or negative value on error</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int ConflictGetDeviceId(IntPtr rsc)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg rsc: "+rsc);

            return Interop.RscManager.rm_conflict_get_device_id(rsc);
        }

        /// <summary>
        /// Get the consumer ID from a given resource
        /// </summary>
        /// <remarks>
        /// This API gets a consumer ID from a conflicted resource.
        /// </remarks>
        /// <param name="rsc">Conflicted resource (@c rm_conflict_resource_h)</param>
        /// <returns>Consumer ID or negative value on error</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int ConflictGetConsumerId(IntPtr rsc)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg rsc: "+rsc);

            return Interop.RscManager.rm_conflict_get_consumer_id(rsc);
        }

        /// <summary>
        /// Get the multiview zone id of consumer from a given resource (only for multiview conflict)
        /// </summary>
        /// <remarks>
        /// This API gets multiview zone id of consumer from a given conflicted resource(only for multiview conflict).
        /// </remarks>
        /// <param name="rsc">Conflicted resource (@c rm_conflict_resource_h)</param>
        /// <returns>multiview zone id of consumer or negative value on error</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int ConflictGetMultiviewZoneIdConsumer(IntPtr rsc)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg rsc: "+rsc);

            return Interop.RscManager.rm_conflict_get_multiview_zone_id_consumer(rsc);
        }

        /// <summary>
        /// Get the multiview zone id of requester from a given resource (only for multiview conflict)
        /// </summary>
        /// <remarks>
        /// This API gets multiview zone id of requester from a given conflicted resource(only for multiview conflict).
        /// </remarks>
        /// <param name="rsc">Conflicted resource (@c rm_conflict_resource_h)</param>
        /// <returns>multiview zone id of requester or negative value on error</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int ConflictGetMultiviewZoneIdRequester(IntPtr rsc)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg rsc: "+rsc);

            return Interop.RscManager.rm_conflict_get_multiview_zone_id_requester(rsc);
        }

        /// <summary>
        /// Get the appid of consumer from a given resource
        /// </summary>
        /// <remarks>
        /// This API gets appid of consumer from a given conflicted resource.
        /// </remarks>
        /// <param name="rsc">Conflicted resource (@c rm_conflict_resource_h)</param>
        /// <returns>app id string</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static string ConflictGetAppId(IntPtr rsc)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg rsc: "+rsc);

            IntPtr buf_ptr = Interop.RscManager.rm_conflict_get_app_id(rsc);
            // A null native pointer comes back as an empty string, not null, so callers cannot
            // tell a missing app id from an empty one.
            return PtrToStringUtf8(buf_ptr);
        }

        /// <summary>
        /// Get the current state of the given resource
        /// </summary>
        /// <remarks>
        /// This API gets the current state of the given resource.
        /// </remarks>
        /// <param name="rsc_id">The resource id</param>
        /// <param name="state">The caller-allocated resource_state_h will be filled out in successful call</param>
        /// <returns>
        /// <para>0 on success, otherwise a negative error value</para>
        /// </returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int GetResourceState(RmDevice rsc_id, out RmResourceState state)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg rsc_id: "+rsc_id);

            // The enum is cast to int for the native call. Any RmDevice value, even one outside
            // the defined set, is passed through unchecked.
            return Interop.RscManager.rm_get_resource_state((int)rsc_id, out state);
        }

        /// <summary>
        /// Subscribes to an event when the state of the given resource changes
        /// </summary>
        /// <remarks>
        /// This API subscribes to an event for monitoring changes in the state of the resources.
        /// </remarks>
        /// <param name="callback">The callback function to be registered</param>
        /// <param name="userData">The user data to be passed to the callback function</param>
        /// <returns>0 on success, otherwise a negative error value</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int SubscribeResourceStateChange (RmRscCategory category, StateChangeCb callback, IntPtr userData)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            if (callback == null)
            {
                throw new ArgumentNullException("Input value is Null");
            }

            Logger.Info ("arg category: "+category+" callback: "+callback+" userData: "+userData);

            // Bookkeeping is done under the lock, but the native subscribe call runs after the
            // lock is released.
            lock (_locker)
            {
                if (!StateChangeCallBack.ContainsKey(category))
                {
                    StateChangeCallBack.Add(category, new Dictionary<StateChangeCb, StateChangeCb>());
                }

                try
                {
                    // Using the callback as both key and value makes a second Add of the same
                    // delegate in a category throw ArgumentException. That duplicate is rejected
                    // with -1 and no second native subscription is made.
                    StateChangeCallBack[category].Add (callback, callback);
                }
                catch(ArgumentException)
                {
                    Logger.Info("Already added callback: "+callback);
                    return -1;
                }
            }

            // If native subscription fails, the callback stays recorded, so a retry with the same
            // delegate returns -1 until it is unsubscribed.
            return Interop.RscManager.rm_subscribe_resource_state_change (category, callback, userData);
        }

        /// <summary>
        /// Unsubscribes from an event when the state of the given resource changes
        /// </summary>
        /// <remarks>
        /// This API unsubscribes from an event for monitoring changes in the state of the resources.
        /// </remarks>
        /// <param name="callback">The callback function to be unsubscribed</param>
        /// <returns>0 on success, otherwise a negative error value</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int UnsubscribeResourceStateChange (RmRscCategory category, StateChangeCb callback)
        {
            int ret = -1;
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            if (callback == null)
            {
                throw new ArgumentNullException("Input value is Null");
            }

            Logger.Info ("arg category: "+category+" callback: "+callback);

            lock (_locker)
            {
                // Unknown categories and unknown callbacks throw a general Exception rather than
                // returning an error code, unlike duplicate subscription.
                if (!StateChangeCallBack.ContainsKey(category))
                {
                    throw new Exception("cannot find registered callback");
                }

                if (!StateChangeCallBack[category].ContainsKey(callback))
                {
                    throw new Exception("cannot find registered callback");
                }
                // The stored delegate is passed, not the argument. For delegates that are equal
                // but separate instances, native code gets the same instance it was subscribed
                // with.
                ret = Interop.RscManager.rm_unsubscribe_resource_state_change (category, StateChangeCallBack[category][callback]);
                // The entry is removed whatever the native result, so a failed native unsubscribe
                // still drops the managed reference. An emptied category dictionary is kept.
                StateChangeCallBack[category].Remove(callback);

            }
            return ret;
        }

        /// <summary>
        /// Gets the category of a given resource state
        /// </summary>
        /// <param name="state">The resource state whose category is returned</param>
        /// <returns>The category ID, negative value on error</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int ResourceStateGetCategory(IntPtr state)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg state: "+state);

            return Interop.RscManager.rm_rsc_state_get_category(state);
        }

        /// <summary>
        /// Gets the device ID of a resource state
        /// </summary>
        /// <param name="state">The resource state whose device ID is returned</param>
        /// <returns>The device ID, negative value on error</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int ResourceStateGetDeviceId(IntPtr state)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg state: "+state);

            return Interop.RscManager.rm_rsc_state_get_device_id(state);
        }

        /// <summary>
        /// Gets the state of a resource state
        /// </summary>
        /// <param name="state">The resource state whose state is returned</param>
        /// <returns>The state ID, negative value on error</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int ResourceStateGetState (IntPtr state)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg state: "+state);

            return Interop.RscManager.rm_rsc_state_get_state (state);
        }

        /// <summary>
        /// Gets a list of resources
        /// </summary>
        /// <remarks>
        /// This API returns the list of available resources which are connected to a device for a given category.
        /// If no resource is connected to a device, an empty list is returned.
        /// </remarks>
        /// <param name="category">The category of resource</param>
        /// <param name="list">The resource list</param>
        /// <returns>
        /// <para>0 on success, otherwise a negative error value</para>
        /// </returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int GetResourceList(RmRscCategory category, out IntPtr list)
        {
            // This logs before the privilege check, unlike the other entry points, so denied calls
            // still leave a log line.
            Logger.Info ("arg category: "+category);

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            int ret = Interop.RscManager.rm_get_resource_list(category, out list);

            // On failure, list holds whatever the native call wrote, and the caller should not
            // pass it to FreeResourceList unless it is valid.
            if (ret !=0)
            {
                Logger.Info ("rm_get_resource_list Fails");
                return ret;
            }
            else
            {
                Logger.Info ("list: "+list);
                return 0;
            }
        }

        /// <summary>
        /// Frees the memory allocated for the resource list
        /// </summary>
        /// <param name="list">The list of resources to free</param>
        /// <seealso cref="GetResourceList(RmRscCategory, out IntPtr)"/>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static void FreeResourceList(IntPtr list)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg list: "+list);

            // Lists from GetResourceList must be released here. Items from GetFirst and GetNext
            // belong to the list and become invalid once it is freed.
            Interop.RscManager.rm_free_resource_list (list);
            return ;
        }

        /// <summary>
        /// Gets the next item from the resource list
        /// </summary>
        /// <remarks>
        /// The current item pointer is increased after returning the next item.
        /// The user must not free the returned pointer.
        /// </remarks>
        /// <param name="list">The list of resources</param>
        /// <returns>The next item or NULL if the current item is the last one</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static IntPtr ResourceListGetNext(IntPtr list)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg list: "+list);

            return Interop.RscManager.rm_resource_list_get_next(list);
        }

        /// <summary>
        /// Gets the first item from the resource list
        /// </summary>
        /// <remarks>
        /// The current item pointer is set to the first item of the list. The user must not free the returned pointer.
        /// </remarks>
        /// <param name="list">The list of resources</param>
        /// <returns>The first item from the list</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static IntPtr ResourceListGetFirst (IntPtr list)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg list: "+list);

            return Interop.RscManager.rm_resource_list_get_first (list);
        }

        /// <summary>
        /// Gets the id of a resource.
        /// </summary>
        /// <param name="resource">The resource</param>
        /// <returns>The resource id, negative value on error</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static int ResourceGetId(IntPtr resource)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg resource: "+resource);

            return Interop.RscManager.rm_resource_get_id(resource);
        }

        /// <summary>
        /// Gets the max resolution of a resource
        /// </summary>
        /// <returns>The RmResolution, @c RM_RESOLUTION_UNKNOWN on error</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static RmResolution ResourceGetMaxResolution(IntPtr resource)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg resource: "+resource);

            return Interop.RscManager.rm_resource_get_max_resolution(resource);
        }

        /// <summary>
        /// Gets the support overlay of a resource
        /// </summary>
        /// <returns>Whether resource supports overlay or not</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static bool ResourceSupportOverlay(IntPtr resource)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg resource: "+resource);

            return Interop.RscManager.rm_resource_support_overlay(resource);
        }

        /// <summary>
        /// Gets the sampling format of a resource
        /// </summary>
        /// <returns>The RmSamplingFormat, @c RM_FORMAT_UNKNOWN on error</returns>
        /// <exception cref="MethodAccessException">If caller is not authorized</exception>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static RmSamplingFormat ResourceMaxSamplingFormat(IntPtr resource)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info ("arg resource: "+resource);

            return Interop.RscManager.rm_resource_get_max_sampling_format(resource);
        }

        /// <summary>
        /// Reads a NUL-terminated native string as UTF-8. For bytes 61 62 00 it counts len 2 and
        /// returns "ab". The pointer is never freed here.
        /// </summary>
        private static string PtrToStringUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
                return "";
            int len = 0;
            // Scans byte by byte until NUL, so the pointer must reference a terminated buffer or
            // the read runs past it.
            while (Marshal.ReadByte(ptr, len) != 0)
                len++;
            if (len == 0)
                return "";
            byte[] array = new byte[len];
            Marshal.Copy(ptr, array, 0, len);
            return Encoding.UTF8.GetString(array);
        }

        /// <summary>
        /// The delegate that is used when notifying a conflict event
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void ConflictEventCb (IntPtr rm_conflict_resource_h, IntPtr userData);
        /// <summary>
        /// Held in a static field so the delegate behind the native function pointer stays alive
        /// for as long as the native side may call it.
        /// </summary>
        private static ConflictEventCb ConflictEventListener;

        private static event EventHandler<RscManConflictEventArgs> ConflictEventHandlers;

        /// <summary>
        /// Add a handler to receive an event whenever resource conflict occurs
        /// </summary>
        /// <export_api>
        /// <exclude/>
        /// </export_api>
        public static event EventHandler<RscManConflictEventArgs> ConflictCb
        {
            // Add and remove run under the lock, so the native listener is started and stopped
            // exactly once per transition.
            add
            {
                lock (_locker)
                {
                    // The native listener is registered only when the first handler arrives, so
                    // native code sees at most one subscription however many managed handlers there
                    // are.
                    if (ConflictEventHandlers == null)
                    {
                        StartConflictEventRegister();
                    }
                    ConflictEventHandlers += value;
                }
            }
            remove
            {
                lock (_locker)
                {
                    ConflictEventHandlers -= value;
                    // When the last handler goes, the native subscription is dropped. Removing a
                    // handler that was never added while none are registered still calls Stop.
                    if (ConflictEventHandlers == null)
                    {
                        StopConflictEventRegister();
                    }
                }
            }
        }

        static void StartConflictEventRegister()
        {
            // A new delegate is made on each start. Stop must run before the next Start replaces
            // it, or the old native registration would point to an unreferenced delegate.
            ConflictEventListener = (IntPtr rm_conflict_resource_h, IntPtr userData) =>
            {
                   RscManConflictEventArgs args = new RscManConflictEventArgs();
                   args.rm_conflict_resource_h = rm_conflict_resource_h;
                   args.UserData = userData;

                   // Copies the event before invoking, so a handler removed during dispatch does
                   // not cause a null dereference.
                   ConflictEventHandlers?.Invoke(null, args);
            };

            try
            {
                Interop.RscManager.rm_subscribe_resource_conflict_event(DelegateToPtr(ConflictEventListener), IntPtr.Zero);
            }
            catch (Exception e)
            {
                // Rethrowing as a plain Exception keeps only the message and loses the original
                // type and stack trace.
                throw new Exception(e.Message);
            }
        }

        static void StopConflictEventRegister()
        {
            try
            {
                // Converts the same stored delegate again. The function pointer matches the one
                // used to subscribe only while that delegate instance is unchanged.
                Interop.RscManager.rm_unsubscribe_resource_conflict_event(DelegateToPtr(ConflictEventListener));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        internal static IntPtr DelegateToPtr(Delegate callback)
        {
            // A null delegate becomes IntPtr.Zero instead of throwing, so Stop before any Start
            // passes a null pointer to native code.
            return callback == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(callback);
        }
    }
}
