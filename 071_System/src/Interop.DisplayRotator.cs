/*
 * Binds the display-rotator library for support checks, status reads, orientation changes and
 * change callbacks, and maps its status record onto a managed struct.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Tizen;
using Tizen.TV.Security;
using Tizen.TV.System;

internal static partial class Interop
{
    /// <summary>
    /// Struct fields are laid out sequentially by default, so status, orientation and angle must
    /// keep this order for Marshal.PtrToStructure to read them.
    /// </summary>
    [Description("@So : libcapi-system-display-rotator.so.0@Function : get_size_of_display_rotator_status_t")]
    internal struct DisplayRotatorStatusStruct
    {
        internal Tizen.TV.System.DisplayRotator.DisplayRotatorStatus status;
        internal Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation orientation;
        internal float angle;
    }

    /// <summary>
    /// Copies one record from the native pointer into a new managed struct and leaves the native
    /// memory untouched.
    /// </summary>
    internal static DisplayRotatorStatusStruct IntPtrToEventStruct(IntPtr unmanagedVariable)
    {
        return Marshal.PtrToStructure<DisplayRotatorStatusStruct>(unmanagedVariable);
    }

    internal static partial class DisplayRotator
    {
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        internal delegate bool DisplayRotatorEventCallback(IntPtr eventData, IntPtr data);

        [DllImport(Libraries.DisplayRotator, EntryPoint = "display_rotator_is_supported")]
        internal static extern bool IsSupported();

        /// <summary>
        /// status is a pointer to memory the caller provides for the record.
        /// </summary>
        [DllImport(Libraries.DisplayRotator, EntryPoint = "display_rotator_get_status")]
        internal static extern int GetStatus(IntPtr status);

        [DllImport(Libraries.DisplayRotator, EntryPoint = "display_rotator_set_orientation")]
        internal static extern int SetOrientation(int orientation);

        /// <summary>
        /// The callback delegate must stay referenced until the same instance is passed to
        /// UnRegisterCallback.
        /// </summary>
        [DllImport(Libraries.DisplayRotator, EntryPoint = "display_rotator_add_cb")]
        internal static extern int RegisterCallback(DisplayRotatorEventCallback callback, IntPtr data);

        [DllImport(Libraries.DisplayRotator, EntryPoint = "display_rotator_remove_cb")]
        internal static extern int UnRegisterCallback(DisplayRotatorEventCallback callback);
    }
}
