/*
 * Finds the package's shared resource folder and returns localized strings. BASE_PATH is worked
 * out once from the package install path. Text takes the menu language, turns it into a
 * CultureInfo, and makes sure the satellite resource assembly for that locale is loaded into the
 * default context. It then asks Resources.ResourceManager for the string. Empty input and empty
 * results both throw.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Loader;
using System.IO;

using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Text.Setting;
using System.Globalization;
using Tizen.TV.Application.Utility;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public static class ResourceSettingHelper
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting.btdevicelist";
        private static string basePath = null;

        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSettingBTDeviceList.resources.dll";
        /// <summary>
        /// A locale is recorded only after its assembly loads, so a failed load is tried again on
        /// the next Text call.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        public static string BASE_PATH
        {
            get
            {
                if(basePath == null) {
					// The path is the package install path with "/shared/res/" appended.
					basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID)+ "/shared/res/";
					FSLogger.Info("EEEEEEEEEEEEEEEEEE [" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// Touching BASE_PATH here works the path out ahead of the first lookup.
        /// </summary>
        public static void Prepare()
        {
            FSLogger.Debug("ResourceSetting BasePath: "+ BASE_PATH);
        }

        public static string Text(string propertyName)
        {
            FSLogger.Debug("Ver.2");
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new Exception("propertyName should not null or empty");
            }

            string menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            FSLogger.Debug("menuLanguage: " + menuLanguage);

            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            FSLogger.Debug($"cultureInfo: {cultureInfo}");

            // The satellite assembly is loaded before the lookup so the ResourceManager can find
            // strings for that culture.
            LoadTextResourceByCultureInfo(menuLanguage);

            String result = "";
            try
            {
                FSLogger.Debug($" {cultureInfo} - {propertyName} : {result}");
                // Exceptions are logged and swallowed, leaving result empty, which the check below
                // turns into a throw.
                result = Resources.ResourceManager.GetString(propertyName, cultureInfo);
                FSLogger.Debug($" {cultureInfo} - {propertyName} : {result}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            
            // A missing key reaches the caller as an exception, and neither
            // ResourceBTDeviceList.Data nor Text catches it.
            if (string.IsNullOrEmpty(result))
            {
                throw new Exception("result should not null or empty");
            }

            return result;
        }
        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {

                string dotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                if (dllCultures.Contains(dotnetLocale)) {
                    FSLogger.Debug("["+ dotnetLocale + "] resource already loaded");
                    return;
                }

                string dllPath = ResourceSettingHelper.BASE_PATH + "/" + dotnetLocale + "/";
                FSLogger.Debug("Load dll path : " + dllPath);

                // A failed load usually throws; the catch below handles it, and the locale is not
                // recorded.
                Assembly assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPath + TEXT_RESOURCE_LOCAL_DLL);
                if(assembly == null)
                {
                    FSLogger.Error("Failed LoadFromAssemblyPath");
                    return;
                }
                FSLogger.Error($"{assembly.FullName}");
                dllCultures.Add(dotnetLocale);

            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            } 
        }
    }
}
