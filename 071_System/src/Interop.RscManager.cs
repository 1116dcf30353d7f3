/*
 * Binds the resource-manager library: conflict-event subscription with accessors for each conflict
 * record, per-resource state queries, per-category state-change subscriptions, and enumeration of
 * resources by category. A resource list comes from rm_get_resource_list as an opaque pointer. It
 * is walked with rm_resource_list_get_first and rm_resource_list_get_next, each element is read
 * through the rm_resource accessors, and the list is released with rm_free_resource_list. Callback
 * pointers and delegates must stay referenced until they are unsubscribed.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System;

internal static partial class Interop
{
    internal static partial class RscManager
    {
#region RM
        /// <summary>
        /// Raw function pointer form; the source delegate must stay alive until the same pointer
        /// reaches the unsubscribe.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_subscribe_resource_conflict_event", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_subscribe_resource_conflict_event(IntPtr callback, IntPtr user_data);

        /// <summary>
        /// Pass the same pointer that was subscribed.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_unsubscribe_resource_conflict_event", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_unsubscribe_resource_conflict_event(IntPtr callback);

        /// <summary>
        /// Each conflict accessor takes the opaque rsc pointer and returns one field directly as an
        /// int, with no status code.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_conflict_get_category_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_conflict_get_category_id(IntPtr rsc);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_conflict_get_device_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_conflict_get_device_id(IntPtr rsc);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_conflict_get_consumer_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_conflict_get_consumer_id(IntPtr rsc);

        /// <summary>
        /// The consumer-side and requester-side zone ids are read by separate accessors.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_conflict_get_multiview_zone_id_consumer", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_conflict_get_multiview_zone_id_consumer(IntPtr rsc);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_conflict_get_multiview_zone_id_requester", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_conflict_get_multiview_zone_id_requester(IntPtr rsc);

        /// <summary>
        /// CharSet affects only string parameters, and here the app id comes back as a raw IntPtr,
        /// so the caller converts it.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_conflict_get_app_id", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr rm_conflict_get_app_id(IntPtr rsc);

        /// <summary>
        /// The state is written into the out enum; the int return is a status.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_get_resource_state", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_get_resource_state(int rsc_id, out Tizen.TV.System.RscMgr.RmResourceState state);

        /// <summary>
        /// Subscriptions are per category. The unsubscribe takes the same category and the same
        /// delegate instance, so the marshalled pointer matches.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_subscribe_resource_state_change", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_subscribe_resource_state_change(Tizen.TV.System.RscMgr.RmRscCategory category, Tizen.TV.System.RscMgr.RscManager.StateChangeCb callback, IntPtr user_data);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_unsubscribe_resource_state_change", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_unsubscribe_resource_state_change(Tizen.TV.System.RscMgr.RmRscCategory category, Tizen.TV.System.RscMgr.RscManager.StateChangeCb callback);

        /// <summary>
        /// These accessors each read one field from an opaque state pointer and return it as an
        /// int.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_rsc_state_get_category", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_rsc_state_get_category(IntPtr state);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_rsc_state_get_device_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_rsc_state_get_device_id(IntPtr state);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_rsc_state_get_state", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_rsc_state_get_state(IntPtr state);

        /// <summary>
        /// On return, list holds the opaque list to walk and later free.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_get_resource_list", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_get_resource_list(Tizen.TV.System.RscMgr.RmRscCategory category, out IntPtr list);

        /// <summary>
        /// Returns nothing; release the list once iteration is done.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_free_resource_list", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void rm_free_resource_list(IntPtr list);

        /// <summary>
        /// Takes the list pointer and returns an element pointer.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_resource_list_get_next", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr rm_resource_list_get_next(IntPtr list);

        /// <summary>
        /// Also takes the list pointer and returns an element pointer.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_resource_list_get_first", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr rm_resource_list_get_first(IntPtr list);

        /// <summary>
        /// Reads the id from one element pointer.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_resource_get_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_resource_get_id(IntPtr resource);

        /// <summary>
        /// Returns the resolution enum directly, with no status code.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_resource_get_max_resolution", CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.RscMgr.RmResolution rm_resource_get_max_resolution(IntPtr resource);

        /// <summary>
        /// The bool return uses the default four-byte marshalling.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_resource_support_overlay", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool rm_resource_support_overlay(IntPtr resource);

        /// <summary>
        /// Returns the sampling-format enum directly.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_resource_get_max_sampling_format", CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.RscMgr.RmSamplingFormat rm_resource_get_max_sampling_format(IntPtr resource);
#endregion
    }
}
