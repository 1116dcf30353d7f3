internal static partial class Interop
{
    /// <summary>
    /// This class eases maintenance when it's necessary to change the library binding. Instead of changing every Interop method, this class is updated.
    /// </summary>
    internal static partial class Libraries
    {
        /// <summary>
        /// An absolute path is used, so the library is loaded only from this location rather than
        /// through the normal search path.
        /// </summary>
        public const string AIMask = "/usr/lib/libcapi-graphics-sgl-tv.so";
    }
}
