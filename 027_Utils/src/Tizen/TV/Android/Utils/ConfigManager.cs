/*
 * Queries the native config library for Android apps that support MultiView. GetAllowList
 * dispatches on the list type to GetAndroidMultiviewSupportApps, which walks a native array of
 * app-info structs, copies each package name into a managed list and then frees the native array.
 * IsMultiviewSupportAndroidApp marshals one app ID to an ANSI buffer for a single native check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.Android.Utils
{
    public class ConfigManager
    {
        /// <summary>
        /// Enumeration for AppSetting value.
        /// </summary>
        public enum AllowListType
        {
            MultiView = 0,
        };
        static string LogTag = "AndroidConfigManager";

        /// <summary>
        /// Retrieves all apps for MultiView.
        /// </summary>
        /// <returns>List of application IDs</returns>
        public static List<string> GetAllowList(AllowListType type)
        {
            // Any type other than MultiView falls through to the empty list at the end rather than
            // throwing.
            switch (type)
            {
                case AllowListType.MultiView:
                    {
                        return GetAndroidMultiviewSupportApps();
                    }
            }
            return new List<string>();
        }

        /// <summary>
        /// Retrieves all Android apps for MultiView.
        /// </summary>
        /// <returns>List of application IDs</returns>
        public static List<string> GetAndroidMultiviewSupportApps()
        {
            int count = 0;
            IntPtr multiview = new IntPtr();
            List<string> multiviewAppInfos = new List<string>();
            int ret = global::Interop.ConfigManager.au_get_android_multiview_support_apps(ref multiview, ref count);
            // A nonzero native status or a zero count yields an empty list.
            if (ret != 0 || count == 0)
            {
                return multiviewAppInfos;
            }

            Log.Info(LogTag, " ret " + ret + " count " + count);

            for (int i = 0; i < count; i++)
            {
                // Element i starts at struct size times i; for example, with a 16-byte struct, i =
                // 2 starts at byte 32. The offset is computed in Int64 so that adding it to the
                // base address stays in 64-bit range.
                Int64 cursor = ((Int64)Marshal.SizeOf(typeof(global::Interop.ConfigManager.au_multiview_app_info_s)) * i);
                IntPtr appInfoPtr = new IntPtr(multiview.ToInt64() + cursor);
                global::Interop.ConfigManager.au_multiview_app_info_s appInfo = (global::Interop.ConfigManager.au_multiview_app_info_s)Marshal.PtrToStructure(appInfoPtr, typeof(global::Interop.ConfigManager.au_multiview_app_info_s));
                var item = appInfo.package_name;
                Log.Info(LogTag, item);
                multiviewAppInfos.Add(item);
            }
            // The native array is freed after the loop, once PtrToStructure has copied every
            // package name into a managed string.
            global::Interop.ConfigManager.au_free_multiview_app_info(multiview);
            return multiviewAppInfos;
        }

        /// <summary>
        /// Retrieves whether the Android app supports MultiView.
        /// </summary>
        /// <param name="appID">application ID for launching.</param>
        /// <returns>true if multiview is supported</returns>
        /// <since_tizen> 6.5 </since_tizen>
        public static unsafe Boolean IsMultiviewSupportAndroidApp(String appID)
        {
            // The buffer is passed to the native call through the char* cast below, and the
            // finally block frees it even if that call throws.
            IntPtr appIdPtr = Marshal.StringToHGlobalAnsi(appID);
            Boolean ret;
            try
            {
                char* appIdChars = (char*)appIdPtr.ToPointer();
                // Only a native result of exactly 1 counts as supported; 0, negative or any other
                // values give false.
                ret = (global::Interop.ConfigManager.au_is_multiview_support_android_app(appIdChars) == 1) ? true : false;
            }
            finally
            {
                Marshal.FreeHGlobal(appIdPtr);
            }
            Log.Info(LogTag, appID + " " + ret);
            return ret;
        }
    }
}
