/*
 * Binds two D-Bus readiness calls for a bus type given as an int: one waits up to a timeout and
 * the other checks immediately.
 */
using System.Runtime.InteropServices;

internal partial class Interop
{
    internal static partial class SysEvent
    {
        [DllImport(Libraries.SysEvent, EntryPoint = "sys_event_wait_for_dbus_ready", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int WaitForDbusReady(int busType, uint timeout);

        [DllImport(Libraries.SysEvent, EntryPoint = "sys_event_is_dbus_ready", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int IsDbusReady(int busType);
    }
}
