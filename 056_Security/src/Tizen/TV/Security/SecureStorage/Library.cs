namespace Tizen.TV.Security.SecureStorage
{
    internal class Library
    {
        /// <summary>
        /// Absolute path of the native library loaded by every DllImport in this namespace.
        /// </summary>
        internal const string Name = "/usr/lib/libsecurestorage-client.so";
    }
}
