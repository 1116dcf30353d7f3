// Stands in for the TV application framework's app-window notices (Tizen.TV.Application.AppWindowExtension):
// an event raised when another application's window appears on screen. Nothing here raises it: no other
// app's window shows in the stand-in host.
using System;

namespace Tizen.TV.Application
{
    public class AppWindowEventArgs : EventArgs
    {
        public string ApplicationId { get; set; }
    }

    public static class AppWindowExtension
    {
        public static event EventHandler<AppWindowEventArgs> WindowAppeared;
    }
}
