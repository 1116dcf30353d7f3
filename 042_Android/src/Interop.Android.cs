/*
 * Declares the native entry points of an Android application-framework library for installing,
 * uninstalling and querying Android packages and APKs. A caller gets a handle from BinderInit for
 * one AndroidService, passes it as the first argument to every other call, and releases it with
 * BinderDestroy. Install and uninstall each have a plain form and a form that reports events
 * through PackageEventCallback, handing back the data pointer given with it. The event enums here
 * supply the numeric values of the public PackageEventType and PackageEventStatus.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class Android
    {
        /// <summary>
        /// The library is loaded from this absolute path rather than resolved by name, so any
        /// import in this class throws DllNotFoundException when called if the file is absent.
        /// </summary>
        internal const string LibName = "/usr/lib/libcapi-android-appfw.so";

        /// <summary>
        /// Values reach the native side as plain integers: the first two are 0 and 1, and WAYDROID
        /// is pinned to 99.
        /// </summary>
        internal enum AndroidService
        {
            ANDROID_SERVICE_TIZEN_PACKAGE,
            ANDROID_SERVICE_TIZEN_ACTIVITY,
            ANDROID_SERVICE_WAYDROID = 99,
        };

        internal enum PackageEventType
        {
            /// <summary>
            /// The public PackageEventType members are defined by casting these, so INSTALL, UPDATE
            /// and UNINSTALL are 0, 1 and 2, and reordering them changes the public values.
            /// </summary>
            INSTALL,
            UPDATE,
            UNINSTALL,
        };

        internal enum PackageEventStatus
        {
            /// <summary>
            /// The public PackageEventStatus casts these the same way; its extra PROGRESS member
            /// follows FAIL and so gets 3.
            /// </summary>
            START,
            END,
            FAIL,
        };

        /// <summary>
        /// The delegate instance passed to InstallWithCb or UninstallWithCb must stay referenced
        /// for as long as the native side may call it, since the marshalled function pointer does
        /// not keep it alive.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void PackageEventCallback(
            [MarshalAs(UnmanagedType.LPStr)]string packageName,
            PackageEventType type,
            PackageEventStatus status,
            int errorCode,
            [MarshalAs(UnmanagedType.LPStr)]string message,
            IntPtr data);

        [DllImport(LibName, EntryPoint = "android_binder_init")]
        internal static extern IntPtr BinderInit(AndroidService service);

        [DllImport(LibName, EntryPoint = "android_binder_destroy")]
        internal static extern IntPtr BinderDestroy(IntPtr handle);

        [DllImport(LibName, EntryPoint = "android_install_app")]
        internal static extern int Install(IntPtr handle, string path);

        [DllImport(LibName, EntryPoint = "android_install_app_and_reply")]
        internal static extern int InstallWithCb(IntPtr handle, string path,
                PackageEventCallback callback, IntPtr data);

        [DllImport(LibName, EntryPoint = "android_uninstall_app")]
        internal static extern int Uninstall(IntPtr handle, string packageName);

        [DllImport(LibName, EntryPoint = "android_uninstall_app_and_reply")]
        internal static extern int UninstallWithCb(IntPtr handle, string packageName,
                PackageEventCallback callback, IntPtr data);

        [DllImport(LibName, EntryPoint = "android_get_apk_package_name")]
        internal static extern string GetApkPackageName(IntPtr handle, string path);

        [DllImport(LibName, EntryPoint = "android_get_apk_version_code")]
        internal static extern int GetApkVersionCode(IntPtr handle, string path);

        [DllImport(LibName, EntryPoint = "android_get_apk_version_name")]
        internal static extern string GetApkVersionName(IntPtr handle, string path);

        [DllImport(LibName, EntryPoint = "android_get_package_version_code")]
        internal static extern int GetPackageVersionCode(IntPtr handle, string packageName);

        [DllImport(LibName, EntryPoint = "android_get_package_version_name")]
        internal static extern string GetPackageVersionName(IntPtr handle, string packageName);

        [DllImport(LibName, EntryPoint = "android_get_app_label")]
        internal static extern string GetAppLabel(IntPtr handle, string packageName);

        [DllImport(LibName, EntryPoint = "android_check_permission")]
        internal static extern int CheckPermission(IntPtr handle, string packageName, string permissionName);

        [DllImport(LibName, EntryPoint = "android_check_apk_permission")]
        internal static extern int CheckApkPermission(IntPtr handle, string path, string permissionName);

        [DllImport(LibName, EntryPoint = "android_get_app_size")]
        internal static extern int GetAppSize(IntPtr handle, string packageName, int storageType);

        [DllImport(LibName, EntryPoint = "android_clear_app_data")]
        internal static extern int ClearAppData(IntPtr handle, string packageName, int storageType);

        [DllImport(LibName, EntryPoint = "android_check_category")]
        internal static extern int CheckCategory(IntPtr handle, string packageName, string category);

        [DllImport(LibName, EntryPoint = "android_check_home_package")]
        internal static extern int CheckHomePackage(IntPtr handle, string packageName);
    }
}
