using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Boost;

internal static partial class Interop
{
    /// <summary>The resource service's boost requests.</summary>
    internal static class Boost
    {
        private const string Library = "/usr/lib/libboost-api.so.0";

        [DllImport(Library, EntryPoint = "boost_request_csfs", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int RequestCsfs(string appId, int pid, ref BoostCsfsInfo info);

        [DllImport(Library, EntryPoint = "boost_request_generic", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int RequestGeneric(int pid, ref BoostGenericInfo info);
    }
}
