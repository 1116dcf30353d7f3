/*
 * Binds the deviced power library. It covers power-off and reboot requests; subscriptions to
 * power-off, standby, wake-up and power-state events; reads of power state, ambient mode and
 * wake-up reason; power-state locks; and boot-information queries. Subscriptions take either a raw
 * function pointer made from a delegate or a typed delegate, and in both cases the delegate must
 * stay referenced until the matching unsubscribe. Boot information is an opaque handle: it is
 * obtained from device_get_boot_info, queried through the device_boot_info_get functions, and
 * released with device_boot_info_free.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Manager;

internal static partial class Interop
{
    internal static partial class Deviced
    {
        /// <summary>
        /// Uses Cdecl so native code can call it directly; it receives an int option and the data
        /// pointer given at subscription. The early, pre, normal and post wake-up subscriptions all
        /// use it.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        public delegate int WakeUpCb(int option, IntPtr data);

        /// <summary>
        /// Receives an opaque info pointer and the data pointer. The state-changed and
        /// pre-state-changed subscriptions use it.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        public delegate int PowerStateChangedCb(IntPtr info, IntPtr data);

        /// <summary>
        /// Used by the post-power-off, power-off-event and standby-event subscriptions.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        public delegate int PowerOffCb(IntPtr info, IntPtr data);

        /// <summary>
        /// The I1 return attribute reads the native result as one byte, so zero becomes false and
        /// any other value true.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "check_wakeup_state", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool check_wakeup_state(PowerWakeupState state, PowerWakeupReason reason);

        /// <summary>
        /// reason is a plain int, and the result is an int status.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_request_poweroff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_request_poweroff(int reason);

        /// <summary>
        /// Takes the same plain int reason and returns an int status, as the power-off request
        /// does.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_request_reboot", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_request_reboot(int reason);

        /// <summary>
        /// Takes the callback as an IntPtr, so the caller converts a delegate with
        /// Marshal.GetFunctionPointerForDelegate. The caller must keep that delegate alive until
        /// device_power_unsubscribe_poweroff receives the same pointer.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_subscribe_poweroff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_poweroff(IntPtr cb, IntPtr data);

        /// <summary>
        /// Identifies the subscription by the same function pointer that was subscribed.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_unsubscribe_poweroff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_poweroff(IntPtr cb);

        /// <summary>
        /// The typed-delegate form: the marshaller builds the function pointer, and passing the
        /// same delegate instance to the unsubscribe yields the same pointer.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_subscribe_post_poweroff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_post_poweroff(PowerOffCb cb, IntPtr data);

        /// <summary>
        /// Pass the delegate instance used to subscribe.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_unsubscribe_post_poweroff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_post_poweroff(PowerOffCb cb);

        /// <summary>
        /// Raw function pointer form, with the same lifetime rule as the power-off subscription.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_subscribe_standby", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_standby(IntPtr cb, IntPtr data);

        /// <summary>
        /// Takes the pointer that was given to the subscribe.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_unsubscribe_standby", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_standby(IntPtr cb);

        /// <summary>
        /// Each wake-up phase has its own subscribe and unsubscribe pair using WakeUpCb. The
        /// delegate passed here must stay referenced and must be the same instance given to the
        /// matching unsubscribe.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_subscribe_early_wakeup", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_early_wakeup(WakeUpCb cb, IntPtr data);

        /// <summary>
        /// Pass the instance given to device_power_subscribe_early_wakeup.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_unsubscribe_early_wakeup", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_early_wakeup(WakeUpCb cb);

        /// <summary>
        /// Follows the same WakeUpCb rules as the early wake-up pair.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_subscribe_pre_wakeup", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_pre_wakeup(WakeUpCb cb, IntPtr data);

        /// <summary>
        /// Pass the instance given to the pre-wakeup subscribe.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_unsubscribe_pre_wakeup", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_pre_wakeup(WakeUpCb cb);

        /// <summary>
        /// Follows the same WakeUpCb rules as the early wake-up pair.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_subscribe_wakeup", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_wakeup(WakeUpCb cb, IntPtr data);

        /// <summary>
        /// Pass the instance given to the wakeup subscribe.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_unsubscribe_wakeup", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_wakeup(WakeUpCb cb);

        /// <summary>
        /// Follows the same WakeUpCb rules as the early wake-up pair.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_subscribe_post_wakeup", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_post_wakeup(WakeUpCb cb, IntPtr data);

        /// <summary>
        /// Pass the instance given to the post-wakeup subscribe.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_unsubscribe_post_wakeup", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_post_wakeup(WakeUpCb cb);

        /// <summary>
        /// Uses PowerStateChangedCb; keep the delegate referenced until the matching unsubscribe.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_subscribe_state_changed_event", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_state_changed_event(PowerStateChangedCb cb, IntPtr user_data);

        /// <summary>
        /// Pass the same delegate instance that was subscribed.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_unsubscribe_state_changed_event", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_state_changed_event(PowerStateChangedCb cb);

        /// <summary>
        /// force is an int flag rather than a bool; the result is an int status.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_set_state", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_set_state(PowerState state, int force);

        /// <summary>
        /// Returns the PowerState enum directly, with no separate status code to check.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_get_state", CallingConvention = CallingConvention.Cdecl)]
        internal static extern PowerState device_power_get_state();

        /// <summary>
        /// Returns an enum directly, as the ambient mode type call below does.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_get_ambient_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern AmbientMode device_power_get_ambient_mode();

        /// <summary>
        /// Returns the AmbientModeType enum directly.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_get_ambient_mode_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern AmbientModeType device_power_get_ambient_mode_type();

        /// <summary>
        /// Returns a plain int, unlike the two enum-typed ambient calls above.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_get_ambient_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_get_ambient_type();

        /// <summary>
        /// Takes the reason enum and returns an int status.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_set_wakeup_reason", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_set_wakeup_reason(PowerWakeupReason reason);

        /// <summary>
        /// Returns the reason enum directly, with no status code.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_get_wakeup_reason", CallingConvention = CallingConvention.Cdecl)]
        internal static extern PowerWakeupReason device_power_get_wakeup_reason();

        /// <summary>
        /// Returns a plain int rather than a bool.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_is_master_power_on", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_is_master_power_on();

        /// <summary>
        /// Returns the count as a plain int.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_get_wakeup_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_get_wakeup_count();

        /// <summary>
        /// Paired by state with device_power_unlock_state below; timeoutms is passed through
        /// unchanged as an int.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_lock_state", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_lock_state(PowerState powerState, int timeoutms);

        /// <summary>
        /// Pass the same PowerState that was given to device_power_lock_state.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_unlock_state", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unlock_state(PowerState powerState);

        /// <summary>
        /// Reports a per-state count as a plain int.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_get_lock_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_get_lock_count(PowerState powerState);

        /// <summary>
        /// Part of a second family without the device_ prefix in the same library; option is a
        /// plain int.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "power_request_poweroff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int power_request_poweroff(int option);

        /// <summary>
        /// option is a plain int, as in power_request_poweroff.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "power_request_restart", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int power_request_restart(int option);

        /// <summary>
        /// Raw function pointer form; the source delegate must stay referenced until the
        /// unsubscribe receives the same pointer.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "power_subscribe_poweroff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int power_subscribe_poweroff(IntPtr cb, IntPtr data);

        /// <summary>
        /// Takes the pointer that was given to the subscribe.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "power_unsubscribe_poweroff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int power_unsubscribe_poweroff(IntPtr cb);

        /// <summary>
        /// Raw function pointer form, like power_subscribe_poweroff.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "power_subscribe_standby", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int power_subscribe_standby(IntPtr cb, IntPtr data);

        /// <summary>
        /// Takes the pointer that was given to the subscribe.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "power_unsubscribe_standby", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int power_unsubscribe_standby(IntPtr cb);

        /// <summary>
        /// onoff is a plain int.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_set_screen_state", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_set_screen_state(int onoff);

        /// <summary>
        /// Uses PowerStateChangedCb, like the state-changed subscription, with the same lifetime
        /// rule.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_subscribe_pre_state_changed_event", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_pre_state_changed_event(PowerStateChangedCb cb, IntPtr data);

        /// <summary>
        /// Pass the same delegate instance that was subscribed.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_unsubscribe_pre_state_changed_event", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_pre_state_changed_event(PowerStateChangedCb cb);

        /// <summary>
        /// Typed PowerOffCb form; keep the delegate referenced until the matching unsubscribe.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_subscribe_poweroff_event", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_poweroff_event(PowerOffCb cb, IntPtr data);

        /// <summary>
        /// Pass the same delegate instance that was subscribed.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_unsubscribe_poweroff_event", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_poweroff_event(PowerOffCb cb);

        /// <summary>
        /// Also uses PowerOffCb, with the same lifetime rule.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_subscribe_standby_event", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_standby_event(PowerOffCb cb, IntPtr data);

        /// <summary>
        /// Pass the same delegate instance that was subscribed.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_unsubscribe_standby_event", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_standby_event(PowerOffCb cb);

        /// <summary>
        /// Takes a wake-up reason and returns the boot mode enum directly.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_power_get_boot_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern PowerBootMode device_power_get_boot_mode(PowerWakeupReason reason);

        /// <summary>
        /// On return, info holds an opaque handle that is read with the device_boot_info_get
        /// functions and released with device_boot_info_free.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_get_boot_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_get_boot_info(out IntPtr info);

        /// <summary>
        /// Returns an IntPtr with no string marshalling applied, so the caller handles conversion
        /// and lifetime.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_boot_info_get_reason", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr device_boot_info_get_reason(IntPtr info);

        /// <summary>
        /// Same raw-pointer return as the reason getter.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_boot_info_get_subreason", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr device_boot_info_get_subreason(IntPtr info);

        /// <summary>
        /// key is marshalled as a zero-terminated string, and the value comes back through the out
        /// bool.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_boot_info_get_detail_bool", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_boot_info_get_detail_bool(IntPtr info, string key, out bool val);

        /// <summary>
        /// Same key lookup, with an int result in val.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_boot_info_get_detail_int", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_boot_info_get_detail_int(IntPtr info, string key, out int val);

        /// <summary>
        /// Returns a raw pointer rather than a managed string, like the reason getters.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_boot_info_get_detail_str", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr device_boot_info_get_detail_str(IntPtr info, string key);

        /// <summary>
        /// Releases the handle obtained from device_get_boot_info or
        /// device_get_boot_info_by_reasonid.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_boot_info_free", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void device_boot_info_free(IntPtr info);

        /// <summary>
        /// subreason is marshalled as a zero-terminated string.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_set_boot_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_set_boot_info(string subreason);

        /// <summary>
        /// Like device_get_boot_info, but selected by a numeric reason id; the handle is released
        /// the same way.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "device_get_boot_info_by_reasonid", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_get_boot_info_by_reasonid(int reasonid, out IntPtr info);

        /// <summary>
        /// Without a MarshalAs attribute, the bool return uses the default four-byte marshalling,
        /// unlike check_wakeup_state.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "oled_is_burn_in_protection_in_progress", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool oled_is_burn_in_protection_in_progress();

        /// <summary>
        /// Takes a mode enum and returns a QDDisplayError enum rather than an int.
        /// </summary>
        [DllImport(Libraries.Deviced, EntryPoint = "qd_display_request_el_sensing", CallingConvention = CallingConvention.Cdecl)]
        internal static extern QDDisplayError qd_display_request_el_sensing(QDDisplayELSensingMode mode);
    }
}
