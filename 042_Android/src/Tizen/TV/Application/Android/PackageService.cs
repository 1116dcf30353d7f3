using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.Application.Android
{
    // PackageEventType, PackageEventStatus and PackageStorageType are built once, in PackageApp.cs, which
    // also holds the members this file added (INVALID, PROGRESS, STORAGE_INTERNAL/EXTERNAL).

    /// <summary>
    /// Provides the functions to manage Android applications.
    /// </summary>
    /// <remarks>
    /// Android Application Framework uses the ADB(Android Debug Bridge) protocol for the framework.
    /// </remarks>
    /// <since_tizen> TV-M3 </since_tizen>
    public static class PackageService
    {
        /// <summary>
        /// The same log tag as AppContext, so both classes show up together in dlog.
        /// </summary>
        static readonly string LogTag = "CSAPI_ANDROID_APPFW";

        /// <summary>
        /// One shared binder for all calls of this class; it is opened on the first call that needs
        /// it.
        /// </summary>
        static BinderUtil Binder = new BinderUtil(Interop.Android.AndroidService.ANDROID_SERVICE_TIZEN_PACKAGE);

        /// <summary>
        /// Maps ids passed to native code as user data to managed callbacks; access is always under
        /// lock on this dictionary.
        /// </summary>
        static Dictionary<int, PackageEventCallback> EventCallbacks = new Dictionary<int, PackageEventCallback>();
        static int EventCallbackId = 0;

        /// <summary>
        /// Kept in a static field so the delegate handed to native code is never collected while
        /// installs or uninstalls are running.
        /// </summary>
        static Interop.Android.PackageEventCallback internalPackageEventCallback = new Interop.Android.PackageEventCallback(
            (packageName, type, status, errorCode, message, data) =>
            {
                // The id goes through native code as the user data pointer and comes back here;
                // for example, id 3 is passed as new IntPtr(3).
                int id = data.ToInt32();

                Log.Info(LogTag, $"package name: {packageName}, type: {type}, status: {status}, error code: {errorCode}, message: {message}, data: {id}");

                lock (EventCallbacks)
                {
                    // Unknown ids are ignored, for example events that arrive after END or FAIL
                    // removed the entry.
                    if (EventCallbacks.ContainsKey(id))
                    {
                        // The user callback runs under the lock, so it must not start another
                        // install with callback on a different thread and wait for it.
                        EventCallbacks[id](packageName, (PackageEventType)type, (PackageEventStatus)status, errorCode, message);
                        // END and FAIL are terminal, so the entry is removed; START and PROGRESS
                        // keep it for later events.
                        if (status == Interop.Android.PackageEventStatus.END || status == Interop.Android.PackageEventStatus.FAIL)
                        {
                            EventCallbacks.Remove(id);
                        }
                    }
                }
            }
        );

        static PackageService()
        {
            // Runs once on the first use of the class; if it throws, every later use of
            // PackageService fails with TypeInitializationException.
            PrivilegeUtil.CheckPrivilege(PrivilegeUtil.PLATFORM_PRIVILEGE);
        }

        /// <summary>
        /// Installs an app.
        /// </summary>
        /// <param name="path">A file path to Android APK</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>0 if successful, otherwise a negative value is returned as a representation of an Android application error.</returns>
        /// <exception cref="ArgumentException">Thrown when path param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static async Task<int> InstallAsync(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("path is null");
            }

            // May throw NotImplementedException when the native library is missing, or
            // InvalidOperationException when binder init fails.
            IntPtr handle = Binder.BinderInit();

            Log.Info(LogTag, "Install: " + path);
            // The blocking native call runs on the thread pool; ConfigureAwait(false) avoids going
            // back to the caller's context.
            int ret = await Task.Run(() => Interop.Android.Install(handle, path)).ConfigureAwait(false);
            Log.Info(LogTag, "Result: " + ret.ToString());

            return ret;
        }

        /// <summary>
        /// Installs an app and triggers the registered callback function when the signals are accepted.
        /// </summary>
        /// <param name="path">A file path to Android APK</param>
        /// <param name="eventCallback"> A callback for the installation process</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>0 if successful, otherwise a negative value is returned as a representation of an Android application error.</returns>
        /// <exception cref="ArgumentException">Thrown when path param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static async Task<int> InstallAsync(string path, PackageEventCallback eventCallback)
        {
            // A null callback falls back to the plain overload, so no id is used up.
            if (eventCallback == null)
            {
                return await InstallAsync(path);
            }

            // The path is checked before the id is taken, so a bad path leaves no entry in the
            // dictionary.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("path is null");
            }

            IntPtr handle = Binder.BinderInit();

            Log.Info(LogTag, "Install: " + path);
            int id = 0;
            lock (EventCallbacks)
            {
                // Ids grow without limit and are never reused; int overflow wraps around after
                // 2^31 registrations.
                id = EventCallbackId++;
                EventCallbacks.Add(id, eventCallback);
            }

            // If native code never raises END or FAIL for this id, for example when the call fails
            // early, the entry stays in the dictionary.
            int ret = await Task.Run(() => Interop.Android.InstallWithCb(handle, path, internalPackageEventCallback, new IntPtr(id))).ConfigureAwait(false);
            Log.Info(LogTag, "Result: " + ret.ToString());

            return ret;
        }

        /// <summary>
        /// Uninstalls an app.
        /// </summary>
        /// <param name="packageName">An Android Package Name</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>0 if successful, otherwise a negative value is returned as a representation of an Android application error.</returns>
        /// <exception cref="ArgumentException">Thrown when packageName param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static async Task<int> UninstallAsync(string packageName)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("packageName is null");
            }

            IntPtr handle = Binder.BinderInit();

            Log.Info(LogTag, "Uninstall: " + packageName);
            int ret = await Task.Run(() => Interop.Android.Uninstall(handle, packageName)).ConfigureAwait(false);
            Log.Info(LogTag, "Result: " + ret.ToString());

            return ret;
        }

        /// <summary>
        /// Uninstalls an app and triggers the registered callback function when the signals are accepted.
        /// </summary>
        /// <param name="packageName">An Android Package Name</param>
        /// <param name="eventCallback"> A callback for the installation process</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>0 if successful, otherwise a negative value is returned as a representation of an Android application error.</returns>
        /// <exception cref="ArgumentException">Thrown when packageName param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static async Task<int> UninstallAsync(string packageName, PackageEventCallback eventCallback)
        {
            // A null callback falls back to the plain overload, just like InstallAsync.
            if (eventCallback == null)
            {
                return await UninstallAsync(packageName);
            }

            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("packageName is null");
            }

            IntPtr handle = Binder.BinderInit();

            Log.Info(LogTag, "Uninstall: " + packageName);
            int id = 0;
            lock (EventCallbacks)
            {
                // Uses the same counter and dictionary as InstallAsync, so install and uninstall
                // ids never collide.
                id = EventCallbackId++;
                EventCallbacks.Add(id, eventCallback);
            }

            // The same shared callback as install; events are routed by id.
            int ret = await Task.Run(() => Interop.Android.UninstallWithCb(handle, packageName, internalPackageEventCallback, new IntPtr(id))).ConfigureAwait(false);
            Log.Info(LogTag, "Result: " + ret.ToString());

            return ret;
        }

        /// <summary>
        /// Retrieves an app package name from a APK file.
        /// </summary>
        /// <param name="path">An APK file path</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>An Android Package Name</returns>
        /// <exception cref="ArgumentException">Thrown when path param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static string GetApkPackageName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("path is null");
            }

            IntPtr handle = Binder.BinderInit();
            string name = Interop.Android.GetApkPackageName(handle, path);
            // A null or empty native result is treated as failure.
            if (string.IsNullOrEmpty(name))
            {
                Log.Error(LogTag, "failed to get package name");
                throw new InvalidOperationException("failed to get package name");
            }

            Log.Info(LogTag, "Package Name: " + name);
            return name;
        }

        /// <summary>
        /// Retrieves an app version name from a APK file.
        /// </summary>
        /// <param name="path">An APK file path</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>An Android version name</returns>
        /// <exception cref="ArgumentException">Thrown when path param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static string GetApkVersionName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("path is null");
            }

            IntPtr handle = Binder.BinderInit();
            string name = Interop.Android.GetApkVersionName(handle, path);
            if (string.IsNullOrEmpty(name))
            {
                Log.Error(LogTag, "failed to get version name");
                throw new InvalidOperationException("failed to get version name");
            }

            Log.Info(LogTag, "Version Name: " + name);
            return name;
        }

        /// <summary>
        /// Retrieves an app version code from a APK file.
        /// </summary>
        /// <param name="path">An APK file path</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>An Android version code</returns>
        /// <exception cref="ArgumentException">Thrown when path param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static int GetApkVersionCode(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("path is null");
            }

            IntPtr handle = Binder.BinderInit();
            int code = Interop.Android.GetApkVersionCode(handle, path);
            // A negative native result means failure; 0 is accepted as a valid version code.
            if (code < 0)
            {
                Log.Error(LogTag, "failed to get version code");
                throw new InvalidOperationException("failed to get version code");
            }

            Log.Info(LogTag, "Version Code: " + code.ToString());
            return code;
        }

        /// <summary>
        /// Retrieves an app version name from an installed app.
        /// </summary>
        /// <param name="packageName">An Android package name</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>An Android version name.</returns>
        /// <exception cref="ArgumentException">Thrown when packageName param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static string GetPackageVersionName(string packageName)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("packageName is null");
            }

            IntPtr handle = Binder.BinderInit();
            string name = Interop.Android.GetPackageVersionName(handle, packageName);
            // An empty version name is treated as failure, not as a missing value.
            if (string.IsNullOrEmpty(name))
            {
                Log.Error(LogTag, "failed to get version name");
                throw new InvalidOperationException("failed to get version name");
            }

            Log.Info(LogTag, "Version Name: " + name);
            return name;
        }

        /// <summary>
        /// Retrieves an app version code from an installed app.
        /// </summary>
        /// <param name="packageName">An Android package Name</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>An Android version code.</returns>
        /// <exception cref="ArgumentException">Thrown when packageName param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static int GetPackageVersionCode(string packageName)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("packageName is null");
            }

            IntPtr handle = Binder.BinderInit();
            int code = Interop.Android.GetPackageVersionCode(handle, packageName);
            // A negative native result means failure, the same rule as GetApkVersionCode.
            if (code < 0)
            {
                Log.Error(LogTag, "failed to get version code");
                throw new InvalidOperationException("failed to get version code");
            }

            Log.Info(LogTag, "Version Code: " + code.ToString());
            return code;
        }

        /// <summary>
        /// Retrieves the label of an app from an installed app.
        /// </summary>
        /// <param name="packageName">An Android package Name</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>An Android app label</returns>
        /// <exception cref="ArgumentException">Thrown when packageName param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static string GetAppLabel(string packageName)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("packageName is null");
            }

            IntPtr handle = Binder.BinderInit();
            string label = Interop.Android.GetAppLabel(handle, packageName);
            // An empty label is treated as failure.
            if (string.IsNullOrEmpty(label))
            {
                Log.Error(LogTag, "failed to get label");
                throw new InvalidOperationException("failed to get label");
            }

            Log.Info(LogTag, "Label: " + label);
            return label;
        }

        /// <summary>
        /// Checks whether an app has specific permission.
        /// </summary>
        /// <param name="packageName">An Android package Name</param>
        /// <param name="permissionName"> An Android permission name</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns> 1 if permission is required, otherwise a 0 is returned.</returns>
        /// <exception cref="ArgumentException">Thrown when packageName param is null.</exception>
        /// <exception cref="ArgumentException">Thrown when permissionName param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static int CheckPermission(string packageName, string permissionName)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("packageName is null");
            }
            if (string.IsNullOrEmpty(permissionName))
            {
                throw new ArgumentException("permissionName is null");
            }

            IntPtr handle = Binder.BinderInit();
            int ret = Interop.Android.CheckPermission(handle, packageName, permissionName);
            // Native returns negative on error, 0 or 1 otherwise.
            if (ret < 0)
            {
                Log.Error(LogTag, "failed to check permission");
                throw new InvalidOperationException("failed to check permission");
            }

            Log.Info(LogTag, $"check package ({packageName}), permission ({permissionName}): {ret}");
            return ret;
        }

        /// <summary>
        /// Checks whether an APK file has specific permission.
        /// </summary>
        /// <param name="path">An APK file path</param>
        /// <param name="permissionName"> An Android permission name</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns> 1 if permission is required, otherwise a 0 is returned.</returns>
        /// <exception cref="ArgumentException">Thrown when path param is null.</exception>
        /// <exception cref="ArgumentException">Thrown when permissionName param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static int CheckApkPermission(string path, string permissionName)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("path is null");
            }
            if (string.IsNullOrEmpty(permissionName))
            {
                throw new ArgumentException("permissionName is null");
            }

            IntPtr handle = Binder.BinderInit();
            int ret = Interop.Android.CheckApkPermission(handle, path, permissionName);
            // The same negative-means-error rule as CheckPermission.
            if (ret < 0)
            {
                Log.Error(LogTag, "failed to check permission from apk");
                throw new InvalidOperationException("failed to check permission from apk");
            }

            Log.Info(LogTag, $"check apk ({path}), permission ({permissionName}): {ret}");
            return ret;
        }

        /// <summary>
        /// Gets an app size from an installed app.
        /// </summary>
        /// <param name="packageName">An Android package Name</param>
        /// <param name="storageType"> A type of an app storage</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>The memory size of an installed app</returns>
        /// <exception cref="ArgumentException">Thrown when packageName param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static int GetAppSize(string packageName, PackageStorageType storageType)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("packageName is null");
            }

            IntPtr handle = Binder.BinderInit();
            // The enum is passed as its raw value: 0 for internal, 1 for external.
            int size = Interop.Android.GetAppSize(handle, packageName, (int)storageType);
            // The size is an int, so a negative value is read as an error, not as a size.
            if (size < 0)
            {
                Log.Error(LogTag, "failed to get app size");
                throw new InvalidOperationException("failed to get app size");
            }

            Log.Info(LogTag, $"get {storageType} size ({packageName}): {size}");
            return size;
        }

        /// <summary>
        /// Clear an app data from an installed app.
        /// </summary>
        /// <param name="packageName">An Android package Name</param>
        /// <param name="storageType"> A type of an app storage</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <exception cref="ArgumentException">Thrown when packageName param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static void ClearAppData(string packageName, PackageStorageType storageType)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("packageName is null");
            }

            IntPtr handle = Binder.BinderInit();
            int ret = Interop.Android.ClearAppData(handle, packageName, (int)storageType);
            // Only a negative result is an error; any other value is logged.
            if (ret < 0)
            {
                Log.Error(LogTag, "failed to clear app data");
                throw new InvalidOperationException("failed to clear app data");
            }

            Log.Info(LogTag, $"clear {storageType} ({packageName}): {ret}");
        }

        /// <summary>
        /// Checks whether an app has specific category.
        /// </summary>
        /// <param name="packageName">An Android package Name</param>
        /// <param name="category"> An Android category</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>1 if an app has category, otherwise a 0 is returned.</returns>
        /// <exception cref="ArgumentException">Thrown when packageName param is null.</exception>
        /// <exception cref="ArgumentException">Thrown when category param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static int CheckCategory(string packageName, string category)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("packageName is null");
            }
            if (string.IsNullOrEmpty(category))
            {
                throw new ArgumentException("category is null");
            }

            IntPtr handle = Binder.BinderInit();
            int ret = Interop.Android.CheckCategory(handle, packageName, category);
            // Native returns negative on error, 0 or 1 otherwise.
            if (ret < 0)
            {
                Log.Error(LogTag, "failed to check category");
                throw new InvalidOperationException("failed to check category");
            }

            Log.Info(LogTag, $"check package ({packageName}), category ({category}): {ret}");
            return ret;
        }

        /// <summary>
        /// Checks whether an app is a home app.
        /// </summary>
        /// <param name="packageName">An Android package Name</param>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <returns>1 if an app is a home app, otherwise a 0 is returned.</returns>
        /// <exception cref="ArgumentException">Thrown when packageName param is null.</exception>
        /// <exception cref="InvalidOperationException">The internal operation in this method fails.</exception>
        /// <since_tizen> TV-M3 </since_tizen>
        public static int CheckHomePackage(string packageName)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("packageName is null");
            }

            IntPtr handle = Binder.BinderInit();
            int ret = Interop.Android.CheckHomePackage(handle, packageName);
            // Native returns negative on error, 0 or 1 otherwise.
            if (ret < 0)
            {
                Log.Error(LogTag, "failed to check home package");
                throw new InvalidOperationException("failed to check home package");
            }

            Log.Info(LogTag, $"check home package ({packageName}): {ret}");
            return ret;
        }
    }
}
