// Own piece of 049 (missing from the first commit): the monotonic clock the render-thread motions time
// themselves by, read through this part's own import of the rendering engine's TV extension library.
namespace Tizen.TV.FLUX.Component.Extension
{
    internal static class SteadyClock
    {
        /// <summary>Monotonic nanoseconds.</summary>
        public static ulong GetNanoseconds() => Interop.DaliExtensionTV.GetNanoseconds();
    }
}
