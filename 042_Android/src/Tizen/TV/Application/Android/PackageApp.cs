using System;
using Tizen.Applications.Exceptions;
using static Interop;

namespace Tizen.TV.Application.Android
{
    /// <summary>
    /// Delegate to handle events triggered by a user
    /// when installing or uninstalling an Android application.
    /// </summary>
    /// <param name="packageName">The package name of the Android application</param>
    /// <param name="type">The Android package event type</param>
    /// <param name="status">The Android package event status</param>
    /// <param name="errorCode">Error codes if the evnet status is fail</param>
    /// <param name="message">The error message if the event status is fail</param>
    public delegate void PackageEventCallback(string packageName, PackageEventType type, PackageEventStatus status, int errorCode, string message);

    /// <summary>
    /// Defines status of the Android package event callback.
    /// </summary>
    public enum PackageEventStatus
    {
        /// <summary>
        /// Start of the Android package event.
        /// </summary>
        START = (int)Interop.Android.PackageEventStatus.START,

        /// <summary>
        /// End of the Android package event
        /// </summary>
        END = (int)Interop.Android.PackageEventStatus.END,

        /// <summary>
        /// Failure of the Android package event.
        /// </summary>
        FAIL = (int)Interop.Android.PackageEventStatus.FAIL,

        /// <summary>
        /// The status on processing.
        /// </summary>
        PROGRESS,
    }

    /// <summary>
    /// Defines type of the Android package event callback.
    /// </summary>
    public enum PackageEventType
    {
        /// <summary>
        /// Installation event of the Android package
        /// </summary>
        INSTALL = (int)Interop.Android.PackageEventType.INSTALL,

        /// <summary>
        /// Update event of the Android package
        /// </summary>
        UPDATE = (int)Interop.Android.PackageEventType.UPDATE,

        /// <summary>
        /// Uninstallation event of the Android package
        /// </summary>
        UNINSTALL = (int)Interop.Android.PackageEventType.UNINSTALL,

        /// <summary>
        /// The invalid type.
        /// </summary>
        INVALID,
    }

    /// <summary>
    /// Defines types of Android permission
    /// </summary>
    public static class PackagePermission
    {
        /// <summary>
        /// Camera permission for TV
        /// </summary>
        public const string CAMERA = "android.permission.CAMERA";
        /// <summary>
        /// The dangerous permission for Android apks.
        /// </summary>
        public const string INSTALL_PACKAGES = "android.permission.INSTALL_PACKAGES";
        /// <summary>
        /// The dangerous permission for Android apks.
        /// </summary>
        public const string DELETE_PACKAGES = "android.permission.DELETE_PACKAGES";
        /// <summary>
        /// The normal permission for Android apks.
        /// </summary>
        public const string REQUEST_INSTALL_PACKAGES = "android.permission.REQUEST_INSTALL_PACKAGES";
        /// <summary>
        /// The normal permission for Android apks.
        /// </summary>
        public const string REQUEST_DELETE_PACKAGES = "android.permission.REQUEST_DELETE_PACKAGES";
    }

    /// <summary>
    /// Defines types of Android application size
    /// </summary>
    public enum PackageStorageType
    {
        /// <summary>
        /// Size of the resources
        /// </summary>
        App,
        /// <summary>
        /// Size of the datafiles
        /// </summary>
        Data,
        /// <summary>
        /// Size of the cachefiles
        /// </summary>
        Cache,

        /// <summary>
        /// The internal memory.
        /// </summary>
        STORAGE_INTERNAL = 0,

        /// <summary>
        /// The external memory.
        /// </summary>
        STORAGE_EXTERNAL = 1,
    }
}
