/*
 * Binds the resource-center library for resource policy, audio focus per zone, app-to-zone
 * assignment, best-quality zone switching, layout state and change callbacks. Zone lists are
 * opaque pointers: a list is fetched, each zone is read for its id or app id, and the list is
 * freed. App lists are built natively with rc_app_list_create_new and rc_app_list_add, passed to
 * the policy or pre-assignment calls, then released with rc_app_list_free. Callbacks are raw
 * function pointers, so the caller keeps the source delegate alive until the matching unregister.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System;

internal static partial class Interop
{
    internal static partial class RscCenter
    {
        /// <summary>
        /// policy uses the enum declared in RscManCenter; the return is an int status.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_resource_policy_internal", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_set_resource_policy_internal(Tizen.TV.System.RscManCenter.rc_rsc_policy_e policy);

        /// <summary>
        /// zone_id is a plain int; the getter below reads it back.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_audio_focus", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_set_audio_focus(int zone_id);

        /// <summary>
        /// Writes the current zone id into the out int.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_get_audio_focus", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_get_audio_focus(out int zone_id);

        /// <summary>
        /// zone_list is passed by value, not as out, so any result must be written through the
        /// memory that the pointer refers to.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_get_multiview_zone_list", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_get_multiview_zone_list(IntPtr zone_list);

        /// <summary>
        /// Same shape: the next zone can only come back through the memory behind the zone pointer.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_get_next_zone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_get_next_zone(IntPtr zone_list, IntPtr zone);

        /// <summary>
        /// Reads the id of one zone into the out int.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_get_zone_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_get_zone_id(IntPtr zone, out int zone_id);

        /// <summary>
        /// Releases a list obtained from rc_get_multiview_zone_list.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_free_zone_list", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_free_zone_list(IntPtr zone_list);

        /// <summary>
        /// Returns the app id as a raw pointer with no string conversion, so the caller turns it
        /// into a string.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_zone_get_app_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr rc_zone_get_app_id(IntPtr zone);

        /// <summary>
        /// app_id is marshalled as a zero-terminated string, along with the zone id.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_app_zone_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_set_app_zone_info(string app_id, int zone_id);

        /// <summary>
        /// Same arguments as rc_set_app_zone_info, bound to the removable entry point.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_removable_app_zone_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_set_removable_app_zone_info(string app_id, int zone_id);

        /// <summary>
        /// Takes no arguments, so it cannot target a single app or zone.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_clear_removable_app_zone_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_clear_removable_app_zone_info();

        /// <summary>
        /// Same string and zone arguments as the other app-zone setters.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_pre_assigned_app_zone_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_set_pre_assigned_app_zone_info(string app_id, int zone_id);

        /// <summary>
        /// callback is a raw function pointer whose delegate must stay referenced until the same
        /// pointer is passed to the unregister.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint ="rc_register_audio_focus_changed_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_register_audio_focus_changed_callback(IntPtr callback, IntPtr user_data);

        /// <summary>
        /// Pass the same pointer that was registered.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint ="rc_unregister_audio_focus_changed_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_unregister_audio_focus_changed_callback(IntPtr callback);

        /// <summary>
        /// Takes the current and next zone ids as plain ints.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint ="rc_switch_best_quality_zone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_switch_best_quality_zone(int cur_zone_id, int next_zone_id);

        /// <summary>
        /// Follows the same function-pointer lifetime rule as the audio-focus callback.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint ="rc_register_best_quality_zone_switched_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_register_best_quality_zone_switched_callback(IntPtr callback, IntPtr user_data);

        /// <summary>
        /// Pass the same pointer that was registered.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint ="rc_unregister_best_quality_zone_switched_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_unregister_best_quality_zone_switched_callback(IntPtr callback);

        /// <summary>
        /// Takes no arguments and returns an int status.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint ="rc_restore_best_quality_zone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_restore_best_quality_zone();

        /// <summary>
        /// Takes the layout state enum declared in RscManCenter.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint ="rc_notify_layout_state", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_notify_layout_state(Tizen.TV.System.RscManCenter.RCLayoutState state);

        /// <summary>
        /// Returns a native list handle to be filled with rc_app_list_add and eventually passed to
        /// rc_app_list_free.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_app_list_create_new", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr rc_app_list_create_new();

        /// <summary>
        /// Returns a pointer rather than an int status, so success can only be judged from that
        /// value; appId is marshalled as a zero-terminated string.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_app_list_add", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr rc_app_list_add(IntPtr appList, int zoneId, string appId);

        /// <summary>
        /// Returns nothing, so release cannot report failure.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_app_list_free", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void rc_app_list_free(IntPtr appList);

        /// <summary>
        /// Applies the policy together with a list built by the rc_app_list calls.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_resource_policy_app_zone_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_set_resource_policy_app_zone_info(Tizen.TV.System.RscManCenter.rc_rsc_policy_e policy, IntPtr appList);

        /// <summary>
        /// Takes a list built by the rc_app_list calls.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_pre_assigned_app_list", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_set_pre_assigned_app_list(IntPtr appList);

        /// <summary>
        /// Names both the app and the zone, so only that pairing is targeted.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_remove_app_zone_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_remove_app_zone_info(string app_id, int zone_id);

        /// <summary>
        /// The registration is keyed by app_id as well as by the function pointer, and the
        /// unregister needs both.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_register_max_video_resolution_changed_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_register_max_video_resolution_changed_callback(string app_id, IntPtr callback, IntPtr user_data);

        /// <summary>
        /// Pass the same app_id and pointer that were registered.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_unregister_max_video_resolution_changed_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_unregister_max_video_resolution_changed_callback(string app_id, IntPtr callback);
    }
}
