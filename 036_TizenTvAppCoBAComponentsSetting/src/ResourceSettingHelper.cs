/*
 * Central lookup for the Setting resources. Text resolves the current menu language to a culture,
 * makes sure that culture's satellite resource assembly has been loaded once from the package's
 * shared resource folder, and then reads the string from the generated ResourceManager. It throws
 * when the key or the resulting text is empty. The path helpers turn image names into package
 * resource paths, and BASE_PATH is resolved lazily from the package manager and cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;
using Tizen.TV.UIFW.UIConfig;
using System.Runtime.Loader;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Helper for Setting common resources.
    /// </summary>
    public static class ResourceSettingHelper
    {
        /// <summary>
        /// The package ID of the common module.
        /// </summary>
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting";
        /// <summary>
        /// File name of the satellite assembly expected inside each culture folder under BASE_PATH.
        /// </summary>
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSetting.resources.dll";
        /// <summary>
        /// Records cultures whose assembly has already loaded, so each culture's assembly is loaded
        /// at most once per process.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        /// <summary>
        /// Retrieves the value of the property with the given name.
        /// </summary>
        public static string Text(string propertyName)
        {
            FSLogger.DebugC("Ver.2");
            // An empty key is rejected up front with an exception, rather than reaching the
            // ResourceManager.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new Exception("propertyName should not null or empty");
            }

            var menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            FSLogger.DebugC("menuLanguage: %s1", s1: menuLanguage);

            // The culture may come back null; the logging here uses ?. for that case, and the
            // value is passed straight on to GetString.
            var cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            FSLogger.DebugC("cultureInfo: %s1", s1: cultureInfo?.ToString());

            // Loading runs before GetString so the culture's satellite assembly is present in the
            // default load context when the ResourceManager looks for it.
            LoadTextResourceByCultureInfo(menuLanguage);

            string result = "";
            try
            {
                result = Tizen.Tv.App.CoBA.Text.Setting.Resources.ResourceManager.GetString(propertyName, cultureInfo);
                FSLogger.DebugC(" %s1 - %s2 : %s3", s1: cultureInfo?.ToString(), s2: propertyName, s3: result);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // If GetString threw and the error was logged, result is still "", so this check turns
            // both a lookup failure and a missing string into an exception.
            if (string.IsNullOrEmpty(result))
            {
                throw new Exception("result should not null or empty");
            }

            return result;
        }

        /// <summary>
        /// Load Text Resource By Culture Info
        /// </summary>
        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string cultureInfo = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                // Cache hit: the culture is already loaded, so no file access happens.
                if (dllCultures.Contains(cultureInfo))
                {
                    FSLogger.DebugC("[%s1] resource already loaded", s1: cultureInfo);
                    return;
                }
                // With culture fr-FR, the file loaded is BASE_PATH followed by
                // /fr-FR/TextResourceSetting.resources.dll.
                string path = BASE_PATH + "/" + cultureInfo + "/";
                FSLogger.DebugC("Load dll path : %s1", s1: path);
                Assembly assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(path + TEXT_RESOURCE_LOCAL_DLL);
                if (assembly == null)
                {
                    FSLogger.ErrorC("Failed LoadFromAssemblyPath");
                    return;
                }
                FSLogger.ErrorC(assembly.FullName);
                // The culture is added only after a successful load. A load that throws is logged
                // by the catch below and is attempted again on the next Text call.
                dllCultures.Add(cultureInfo);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Gets the resource path of  the principle_flux of the given image
        /// </summary>
        public static string GetPrincipleFluxPath(string image)
        {
            // Resolves a common resource at the PRINCIPLE_FLUX size, not a file from this package.
            return ResourceUtility.GetCommonResourcePath(image, ResourceUtility.ResourceSizes.PRINCIPLE_FLUX);
        }

        /// <summary>
        /// Gets the resource path of the given image
        /// </summary>
        public static string GetResourcePath(string image)
        {
            // Every node icon path in these classes is resolved against PACKAGE_ID through this
            // method.
            return ResourceUtility.GetResourcePath(PACKAGE_ID, image);
        }

        /// <summary>
        /// Stays null until BASE_PATH is first read, then holds the package path with /shared/res/
        /// appended.
        /// </summary>
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // The package manager is queried only once. Later reads return the cached string.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", s1: PACKAGE_ID, s2: basePath);
                }
                return basePath;
            }
        }

        /// <summary>
        /// Reading BASE_PATH here forces the lazy path lookup and logs it, so the path is resolved
        /// before the first text load needs it.
        /// </summary>
        public static void Prepare()
        {
            FSLogger.DebugC("ResourceSetting BasePath: %s1", s1: BASE_PATH);
        }
    }
}
