/*
 * Resolves localized strings and resource file paths for the home package. Text reads the current
 * TV menu language, loads that language's satellite resource assembly on first use, then asks the
 * generated ResourceManager for the string in that culture. The path methods map image names to
 * package, common or service resource paths, and package install paths are cached in static fields
 * on first read. Lookup failures are logged and turned into null or empty results rather than
 * thrown.
 */
using System.Reflection;
using System.Runtime.Loader;
using System;
using System.Globalization;
using System.Collections.Generic;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static partial class ResourceHelper
    {
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceHome.resources.dll";

        /// <summary>
        /// Locales whose satellite assembly has loaded; a locale is added only after a successful
        /// load, so a failed locale is attempted again on each Text call.
        /// </summary>
        private static List<string> dllCultures = new List<string> ();

        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    // Holds the shared/res/ directory with a trailing slash, unlike
                    // Globals.BASE_PATH, which holds the bare package path.
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", PACKAGE_ID, basePath);
                }
                return basePath;
            }
        }

        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.newhome";

        public static void Prepare()
        {
            FSLogger.DebugC("ResourceHome BasePath: %s1", BASE_PATH);
        }

        /**
        * Get Text
        *
        *
        */
        public static string Text(string propertyName)
        {
            FSLogger.DebugC("Ver.2");
            // A null ID returns null without reading the language settings.
            if (propertyName == null)
            {
                FSLogger.DebugC("No Property Name ==> return...");
                return null;
            }

            // The menu language is read again on every call, so a language change takes effect on
            // the next lookup.
            string menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            CultureInfo currentCulture = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            // Loads the satellite assembly for this language before the lookup, so its strings are
            // available to the ResourceManager.
            LoadTextResourceByCultureInfo(menuLanguage);

            string text = null;
            try
            {
                // ResourceManager.GetString falls back through parent cultures and returns null
                // for an unknown ID; an exception is logged and also leaves text null.
                text = Tizen.Tv.App.CoBA.Text.Home.Resources.ResourceManager.GetString(propertyName, currentCulture);
                FSLogger.DebugC(" %s1 - %s2 : %s3", currentCulture?.ToString(), propertyName, text);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return text;
        }

        public static string GetPath(string filename)
        {
            return ResourceUtility.GetResourcePath(PACKAGE_ID, filename);
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string dotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                // Skipping known locales keeps the load to once per locale for the life of the
                // process.
                if (dllCultures.Contains(dotnetLocale))
                {
                    return;
                }
                // For locale ko-KR the assembly path is BASE_PATH + "/ko-KR/" +
                // TextResourceHome.resources.dll.
                string dllPath = BASE_PATH + "/" + dotnetLocale + "/";
                FSLogger.DebugC("Load dll path : %s1", dllPath);

                Assembly localDLL = AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPath + TEXT_RESOURCE_LOCAL_DLL);
                if(localDLL == null)
                {
                    FSLogger.ErrorC("Failed LoadFromAssemblyPath");
                    return;
                }
                FSLogger.ErrorC("%s1", localDLL.FullName);

                dllCultures.Add(dotnetLocale);
            }
            catch(Exception e)
            {
                FSLogger.Error(e);
            }
        }

        public static string GetPrincipleFluxPath(string image)
        {
            if (FSSystemProperty.IsTizenLite)
            {
                // Both branches use the common PRINCIPLE resources under FLUX/; image arrow gives
                // FLUX/arrow.png on Lite and FLUX/arrow.svg otherwise.
                return ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/" + image + ".png");
            }
            else
            {
                return ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/" + image + ".svg");
            }
        }

        #region ResourceService
        public static string GetResourcePath(string image)
        {
            return ResourceUtility.GetResourcePath(PACKAGE_ID, image);
        }

        public static string GetResourcePath(string fileName, string resourcePath)
        {
            string result = "";
            try
            {
                // The literal PRINCIPLE selects the common resource store and uses fileName alone;
                // any other resourcePath is prepended directly, so it needs its own trailing
                // slash, as with HOME/ plus a.svg.
                if (resourcePath == "PRINCIPLE")
                    result = ResourceUtility.GetCommonResourcePath(fileName);
                else
                    result = ResourceUtility.GetResourcePath(PACKAGE_ID, resourcePath + fileName);
                FSLogger.DebugC("[%s1] -> [%s2]", fileName, result);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return result;
        }

        public static string GetResourcePathLiveTV(string fileName, string resourcePath)
        {
            string result = "";
            try
            {
                if (resourcePath == "PRINCIPLE")
                    result = ResourceUtility.GetCommonResourcePath(fileName);
                else if(resourcePath == "HOME/")
                {
                    // Under HOME/, a name containing neither .webp nor .svg gets the platform
                    // extension: icon becomes icon.webp on Lite and icon.svg otherwise.
                    fileName = fileName.Contains(".webp") || fileName.Contains(".svg") ? fileName : fileName + (FSSystemProperty.IsTizenLite ? ".webp" : ".svg");
                    result = ResourceUtility.GetResourcePath(PACKAGE_ID, resourcePath + fileName);
                }
                else
                    result = ResourceUtility.GetResourcePath(PACKAGE_ID, resourcePath + fileName);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return result;
        }

        public static string GetCommonServiceRsourcePath(string serviceTag, string iconName)
        {
            string result = "";
            try
            {
                // Looks the icon up by service tag in the shared service resources; a failure is
                // logged and the empty result is returned.
                result = ResourceUtility.GetCommonServiceResourcePath(serviceTag, iconName);
                FSLogger.DebugC("[%s1, %s2] -> [%s3]", serviceTag, iconName, result);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return result;
        }

        private static string resourceePath = null;
        public static string RESOURCE_PATH
        {
            get
            {
                if (resourceePath == null)
                {
                    // Resource paths come from a separate package whose ID is PACKAGE_ID with
                    // .res.normal appended.
                    string RESOURCE_ID = PACKAGE_ID + ".res.normal";
                    resourceePath = PackageManagerAgent.GetInstance().Path(RESOURCE_ID) + "/shared/res/";
                    FSLogger.DebugC("[%s1] Resource Path : [%s2]", RESOURCE_ID, resourceePath);
                }
                return resourceePath;
            }
        }
        #endregion ResourceService
    }
}
