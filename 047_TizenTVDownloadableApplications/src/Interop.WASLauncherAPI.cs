using System;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;

internal static partial class Interop
{
    /// <summary>The web-app service launcher: launch, terminate and running state of web apps.</summary>
    internal static partial class WASLauncherAPI
    {
        [DllImport(Libraries.WASLauncher, EntryPoint = "was_launch_app_exten")]
        internal static extern int WASLaunchAppExten(SafeAppControlHandle request, was_app_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASLauncher, EntryPoint = "was_terminate_app")]
        internal static extern int WASTerminateApp(string storeId);
        [DllImport(Libraries.WASLauncher, EntryPoint = "was_terminate_app_with_preload")]
        internal static extern int WASTerminateAppWithPreload(string storeId);
        [DllImport(Libraries.WASLauncher, EntryPoint = "was_terminate_app_by_runtitle")]
        internal static extern int WASTerminateAppByRuntitle(string runTitle);
        [DllImport(Libraries.WASLauncher, EntryPoint = "was_get_app_status")]
        internal static extern int WASGetAppStatus(string storeId, out AppLaunch.AppRunningStatus status);
        /// <summary>storeId: a malloc'ed string, or null when no web app is showing.</summary>
        [DllImport(Libraries.WASLauncher, EntryPoint = "was_get_current_showing_app")]
        internal static extern int WASGetCurrentShowingApp(out IntPtr storeId);
    }
}
