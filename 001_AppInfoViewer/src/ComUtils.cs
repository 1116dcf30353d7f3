using System;
using Vconf = Tizen.TV.System.Vconf;
using SystemInfo = Tizen.TV.System.Config.system_info;
using SystemInfoKeye = Tizen.TV.System.Config.SystemInfoKeye;

namespace AppInfoViewer
{
    /// <summary>
    /// Device values the viewer sends to the store server (token, DUID, model, country, language,
    /// firmware) and the product checks; a value the device does not have reads as "".
    /// </summary>
    internal static class ComUtils
    {
        private const string VCONF_UPDATING_PACKAGE_ID = "memory/appinfoviewer/updating_pkgid";

        private static string VconfString(string key)
        {
            return Vconf.GetString(key) ?? "";
        }

        private static string SystemInfoString(Func<string> get)
        {
            try
            {
                return get() ?? "";
            }
            catch (ArgumentException)
            {
                return "";
            }
        }

        public static string GetAToken() => VconfString("db/comss/atoken");

        public static string GetDUID() => VconfString("db/comss/duid");

        public static string GetSwVersion() => SystemInfoString(() => SystemInfo.GetString(SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_SW_VERSION));

        public static string GetInfoLink() => VconfString("db/comss/infolink");

        public static string GetModelID() => SystemInfoString(() => SystemInfo.GetString(SystemInfoKeye.ModelCode));

        public static string GetCountryCode() => VconfString("db/comss/countrycode");

        /// <summary>The language part of the menu language, e.g. "en" of "en_US.UTF-8".</summary>
        public static string GetLanguageCode() => VconfString("db/menu_widget/language").Split('_', '.')[0];

        public static string GetManufacturer() => SystemInfoString(() => SystemInfo.GetPlatformString("http://tizen.org/system/manufacturer"));

        public static string GetTargetGroupTag() => VconfString("db/comss/targetgrouptag");

        /// <summary>Whether the product runs Android apps ahead-of-time compiled (it then shows their APK version).</summary>
        public static bool IsAOTProduct()
        {
            try
            {
                return SystemInfo.GetPlatformBoolean("com.quavilor/featureconf/product.aot_support");
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>Android packages keep their Java-style ids under the android. and com.android. prefixes.</summary>
        public static bool IsAndroidApp(string appId)
        {
            return appId != null && (appId.StartsWith("android.", StringComparison.Ordinal) || appId.StartsWith("com.android.", StringComparison.Ordinal));
        }

        /// <summary>The package being updated now ("" when none), for the home screen's progress dot.</summary>
        public static void SetUpdatingPackageId(string packageId)
        {
            Vconf.SetString(VCONF_UPDATING_PACKAGE_ID, packageId ?? "");
        }
    }
}
