using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Android.Utils
{
    /// <summary>
    /// Types of the binder IPC helpers used by Interop.GBinder and AppMgtChannel: the reader and
    /// writer state blocks the native side fills in place, the callback shapes, and the fast
    /// message queue options.
    /// </summary>
    public static class GBinderUtils
    {
        /// <summary>
        /// Read cursor over a remote request or reply; opaque, initialized by the native
        /// InitReader calls and advanced by each Read call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct GBinderReader
        {
            public IntPtr d0, d1, d2, d3, d4, d5;
        }

        /// <summary>
        /// Write cursor over a local request or reply; opaque, initialized by the native
        /// InitWriter calls and advanced by each Append call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct GBinderWriter
        {
            public IntPtr d0, d1, d2, d3, d4, d5, d6, d7;
        }

        /// <summary>Serves an incoming transaction on a local object and returns the local reply (or IntPtr.Zero).</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr GBinderLocalTransactFunc(IntPtr obj, IntPtr req, uint code, uint flags, ref int status, IntPtr userData);

        /// <summary>Frees user data tied to an object's lifetime.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void GDestroyNotify(IntPtr data);

        /// <summary>Receives the reply of an asynchronous client transaction.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void GBinderClientReplyFunc(IntPtr client, IntPtr reply, int status, IntPtr userData);

        /// <summary>Called when a remote object dies.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DeathHandler(IntPtr remoteObject, IntPtr userData);

        /// <summary>Called when the service manager's presence changes.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void GBinderServicemanagerFunc(IntPtr sm, IntPtr userData);

        /// <summary>Receives the list of service names (a NULL-terminated char* array); return true to keep it.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool GBinderServicemanagerListFunc(IntPtr sm, IntPtr services, IntPtr userData);

        /// <summary>Receives the remote object of an asynchronous service lookup.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void GBinderServicemanagerGetServiceSyncFunc(IntPtr sm, IntPtr obj, int status, IntPtr userData);

        /// <summary>Receives the status of an asynchronous service registration.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void GBinderServicemanagerAddServiceFunc(IntPtr sm, int status, IntPtr userData);

        /// <summary>Called when a service with the watched name is registered.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void GBinderServicemanagerRegistrationFunc(IntPtr sm, string name, IntPtr userData);

        /// <summary>Fast message queue kind.</summary>
        public enum GBinderFmqType
        {
            SyncReadWrite = 1,
            UnsyncWrite = 2,
        }

        /// <summary>Fast message queue options.</summary>
        [Flags]
        public enum GBinderFmqFlags
        {
            None = 0,
            ConfigureEventFlag = 0x01,
            NoResetPointers = 0x02,
        }
    }
}
