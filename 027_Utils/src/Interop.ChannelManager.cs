/*
 * Binds native calls that take no channel handle. StartService and SendBroadcast each pass one
 * JSON string, SendCustomAction passes an action and extras, and SetAndroidHome passes a package
 * name. Each returns the native int status as is.
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static class ChannelManager
    {
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_start_service")]
        internal static extern int StartService(string jsonData);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_send_broadcast")]
        internal static extern int SendBroadcast(string jsonData);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_media_session_send_custom_action")]
        internal static extern int SendCustomAction(string action, string extras);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_set_android_home")]
        internal static extern int SetAndroidHome(string packageName);
    }
}
