// Stand-in addition for the notification app (031): the toolkit's native window handle (Tizen.NUI
// Window.GetNativeWindowHandler), which key grabbing takes. Each window gets its own non-zero handle.
using System;
using System.Threading;

namespace Tizen.NUI
{
    public partial class Window
    {
        private static int lastNativeWindow;
        private IntPtr nativeWindowHandler;

        /// <summary>The handle of this window's native window.</summary>
        public IntPtr GetNativeWindowHandler()
        {
            if (nativeWindowHandler == IntPtr.Zero)
            {
                nativeWindowHandler = new IntPtr(Interlocked.Increment(ref lastNativeWindow));
            }
            return nativeWindowHandler;
        }
    }
}
