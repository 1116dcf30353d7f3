/*
 * Declares the P/Invoke bindings to the native SGL filter library. These include a config struct,
 * enums that mirror the native integer error and filter-type codes, and entry points that create a
 * filter, register a frame-ready callback, submit surfaces, switch mode, finalize the filter and
 * map an error code to text. InitializeFilter fills in the handle that the later calls take.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class AIMask
    {
        /// <summary>
        /// Native code keeps this delegate after registration, so the caller must hold a reference
        /// to it until it is deregistered, or the garbage collector may reclaim it.
        /// </summary>
        internal delegate void FilterFrameReadyCallback(IntPtr outSurface, Interop.AIMask.SGLFilterError error, IntPtr userData);

        /// <summary>
        /// Passed by value to InitializeFilter, so its field order and types must match the native
        /// struct layout.
        /// </summary>
        internal struct SGLFilterConfig
        {
            public SGLFilterType FilterType;
            public uint width;
            public uint height;
        }

        internal enum SGLFilterError
        {
            None = 0,
            NotInitialized = -1,
            FaceLandmarkFail = -2,
            AlreadyExists = -3,
            InvalidHandle = -4,
            InvalidSurface = -5,
            NotReady = -11,
            CallbackNotRegistered = -12,
            FilterThreadBusy = -13,
            AvatarThreadBusy = -14
        }

        internal enum SGLFilterType
        {
            SGLFilterTypeNone = 0,
            SGLFilterTypeARMask = 1, /**< AR Mask filter**/
            SGLFilterTypeFullBody = 2, /**< Full-Body filter**/
        }

        [DllImport(Libraries.AIMask, EntryPoint = "sgl_initialize_filter")]
        internal static extern Interop.AIMask.SGLFilterError InitializeFilter(ref IntPtr handle, SGLFilterConfig config);

        [DllImport(Libraries.AIMask, EntryPoint = "sgl_finalize_filter")]
        internal static extern SGLFilterError FinalizeFilter(IntPtr handle);

        [DllImport(Libraries.AIMask, EntryPoint = "sgl_register_frame_ready_cb")]
        internal static extern SGLFilterError RegisterFrameReadyCallback(IntPtr handle, FilterFrameReadyCallback cb, IntPtr user_data);

        [DllImport(Libraries.AIMask, EntryPoint = "sgl_deregister_frame_ready_cb")]
        internal static extern SGLFilterError DeregisterFrameReadyCallback(IntPtr handle);

        [DllImport(Libraries.AIMask, EntryPoint = "sgl_submit_surface")]
        internal static extern SGLFilterError SubmitSurface(IntPtr handle, IntPtr in_surface, IntPtr out_surface);

        [DllImport(Libraries.AIMask, EntryPoint = "sgl_set_filter_mode")]
        internal static extern SGLFilterError SetFilterMode(IntPtr handle, SGLFilterType mode);

        [DllImport(Libraries.AIMask, EntryPoint = "sgl_error_to_string")]
        internal static extern IntPtr ErrorToString(SGLFilterError error);
    }
}
