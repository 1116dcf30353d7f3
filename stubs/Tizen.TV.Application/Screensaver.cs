// Stand-in for the TV platform's Tizen.TV.Application.Window.Screensaver: apps reset the screensaver timeout on
// user activity. The stand-in keeps the time of the last reset.
using System;

namespace Tizen.TV.Application.Window
{
    public static class Screensaver
    {
        internal static DateTime LastReset { get; private set; } = DateTime.Now;

        public static void ResetTimeout()
        {
            LastReset = DateTime.Now;
        }
    }
}
