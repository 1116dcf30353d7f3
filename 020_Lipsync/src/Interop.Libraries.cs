internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// Absolute path of the native lipsync library that each DllImport in Interop.Lipsync binds
        /// to.
        /// </summary>
        public const string Lipsync = "/usr/lib/libcapi-graphics-avatar-lipsync-tv.so";
    }
};
