/*
 * Builds the white-list file paths: one under a shared notification folder set at runtime, and one
 * under the application's resource directory.
 */
using Tizen.Applications;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    internal static class Resource
    {
        public static class Path
        {
            public static string IoTWhiteList => NotiResPath + WhiteList;
            public static string DefaultWhiteList => Application.Current.DirectoryInfo.Resource + WhiteList;
            private static string NotiResPath;
            private static readonly string WhiteList = "/data/whitelist";

            public static readonly string PACKAGE_ID = "com.quavilor.tv.notification-serviceapp";
            public static string SharedRes
            {
                get => NotiResPath;
                // Setting "/a" stores "/a/.notification", and the getter returns that; before any
                // set, IoTWhiteList is just "/data/whitelist".
                set => NotiResPath = value + "/.notification";
            }
        }
    }
}
