/*
 * Binds the native app-management channel. ChannelInit returns an opaque IntPtr handle, and every
 * other call in AppMgtChannel takes that handle as its first argument, so ChannelInit must run
 * before any of them. ChannelDestroy takes the handle back. All other calls return the native int
 * status unchanged, for the caller to interpret.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Android.Utils;

internal static partial class Interop
{
    internal static class AppMgtChannel
    {
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_app_mgt_channel_init")]
        internal static extern IntPtr ChannelInit();

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_app_mgt_channel_destroy")]
        internal static extern void ChannelDestroy(IntPtr handle);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_android_start_service")]
        internal static extern int StartService(IntPtr handle, string packageName, string serviceName, int fg);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_android_stop_service")]
        internal static extern int StopService(IntPtr handle, string packageName, string serviceName);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_android_is_service_running")]
        internal static extern int IsServiceRunning(IntPtr handle, string serviceName);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_android_is_binder_service_ready")]
        internal static extern int IsBinderServiceReady(IntPtr handle, string serviceName);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_android_publish_binder_service")]
        internal static extern int PublishBinderService(IntPtr handle, string packageName, string serviceName, string publishName);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_android_is_ready")]
        internal static extern int IsAndroidReady(IntPtr handle);

        /// <summary>
        /// The callback is turned into a native function pointer. The caller must keep the delegate
        /// instance referenced, for example in a static field, until UnregisterEventCallBack
        /// returns. Otherwise the garbage collector can reclaim it while native code still holds
        /// the pointer.
        /// </summary>
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_android_register_event_callback")]
        internal static extern int RegisterEventCallBack(IntPtr handle, GBinderUtils.GBinderLocalTransactFunc callback, IntPtr data);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_android_unregister_event_callback")]
        internal static extern int UnregisterEventCallBack(IntPtr handle);
    }
}
