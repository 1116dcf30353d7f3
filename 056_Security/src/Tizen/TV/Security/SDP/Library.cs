namespace Tizen.TV.Security.SDP
{
    internal class Library
    {
        /// <summary>
        /// Versioned path of the native SDP library loaded by every DllImport in this namespace.
        /// </summary>
        internal const string Name = "/usr/lib/libsdp.so.0";
    }
}
