internal static partial class Interop
{
    internal static class Libraries
    {
        /// <summary>
        /// This is an absolute path, so the loader does no library search. Every DllImport in the
        /// Interop bindings names it.
        /// </summary>
        public const string ConfigManager = "/usr/lib/libcapi-android-utils-tv.so";
    }
}
