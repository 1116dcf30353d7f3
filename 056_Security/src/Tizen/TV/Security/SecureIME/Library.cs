namespace Tizen.TV.Security.SecureIME
{
    internal class Library
    {
        /// <summary>
        /// Absolute path of the native library loaded by every DllImport in this namespace.
        /// </summary>
        internal const string Name = "/usr/lib/libsecureime.so";
    }
}
