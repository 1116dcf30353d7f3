/*
 * Resolves package paths and localized texts for the network settings component. The path
 * properties ask PackageManagerAgent once and cache the answer for the rest of the process. Text
 * reads the current menu language and makes sure the satellite resource DLL for that language is
 * loaded into the default load context. It then asks the Resources manager for the key in that
 * culture, throwing on an empty key or an empty result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

using Newtonsoft.Json;

using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Tv.App.CoBA.Text.Setting;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public static class ResourceSettingHelper
    {
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSettingnetworksettings.resources.dll";
        #region field for locale change - dll cache
        /// <summary>
        /// Languages whose resource DLL has loaded without error; it is checked before each load,
        /// so each language's DLL is loaded once. A language whose load failed is never added, so
        /// the load is retried on every later Text call.
        /// </summary>
        private static List<String> dllCultures = new List<String>();
        #endregion

        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting.networksettings";
        private static string basePath = null;

        #region BasePath for ResourceBundle
        /// <summary>
        /// Computed on the first read and reused afterwards; the value always ends in
        /// "/shared/res/".
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.Debug($"[CobaNS][{PACKAGE_ID}] Base Path : [{basePath}]");
                }

                return basePath;
            }
        }
        #endregion
        private static string resourceePath = null;

        #region ResourcePath
        /// <summary>
        /// Points at the companion package whose ID is PACKAGE_ID plus ".res", where
        /// ResourcePreview takes its background icons. It is cached the same way as BASE_PATH.
        /// </summary>
        public static string RESOURCE_PATH
        {
            get
            {
                if (resourceePath == null)
                {
                    string pkgId = PACKAGE_ID + ".res";
                    resourceePath = PackageManagerAgent.GetInstance().Path(pkgId) + "/shared/res/";
                    FSLogger.Debug($"[{pkgId}] Resource Path : [{resourceePath}]");
                }

                return resourceePath;
            }
        }
        #endregion

        /// <summary>
        /// Reading BASE_PATH here resolves and caches it up front, so the first text load does not
        /// have to query the package manager.
        /// </summary>
        public static void Prepare()
        {
            FSLogger.Debug("ResourceSetting BasePath: " + BASE_PATH);
            return;
        }



        #region Function of LoadText
        /// <summary>
        /// Throws for an empty key before any lookup. A failure inside GetString is only logged and
        /// leaves result empty, so it ends in the same exception as a missing key. Callers such as
        /// ResourceNetwork.Data therefore get an exception, never an empty string.
        /// </summary>
        public static string Text(string propertyName)
        {
            FSLogger.Debug("[CobaNS]Ver.2");
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new Exception("propertyName should not null or empty");
            }

            var menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            #region menu language check
            FSLogger.Debug("menuLanguage: " + menuLanguage);

            #endregion

            var cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            FSLogger.Debug($"cultureInfo: {cultureInfo}");

            // Passes the Tizen locale string, not cultureInfo; the loader converts it to the .NET
            // locale name itself.
            LoadTextResourceByCultureInfo(menuLanguage);

            #region get resource by language
            var result = "";
            try
            {
                FSLogger.Debug($" {cultureInfo} - {propertyName} : {result}");

                result = Resources.ResourceManager.GetString(propertyName, cultureInfo);

                FSLogger.Debug($" {cultureInfo} - {propertyName} : {result}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            #endregion

            #region check result
            if (string.IsNullOrEmpty(result))
            {
                throw new Exception("result should not null or empty");
            }
            #endregion
            return result;
        }
        #endregion

        #region Function of Load Dll
        /// <summary>
        /// Builds the path BASE_PATH + "/" + language + "/" + the DLL name; because BASE_PATH
        /// already ends in "/", the path holds "//" before the language folder. Any exception is
        /// logged and swallowed, so Text still goes on to the lookup.
        /// </summary>
        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                var dotNetMenuLanguage = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                #region if already loaded, return.
                if (dllCultures.Contains(dotNetMenuLanguage))
                {
                    FSLogger.Debug("[" + dotNetMenuLanguage + "] resource already loaded");
                    return;
                }

                #endregion
                var path = BASE_PATH + "/" + dotNetMenuLanguage + "/";

                FSLogger.Debug("Load dll path : " + path);
                Assembly assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(path + TEXT_RESOURCE_LOCAL_DLL);

                #region Load FSLogger
                if (assembly == null)
                {
                    FSLogger.Error("Failed LoadFromAssemblyPath");
                    return;
                }
                else
                {
                    FSLogger.Error(assembly.FullName ?? "");
                }
                #endregion

                // Added only after the load returned an assembly, so the cache never holds a
                // language whose load threw.
                dllCultures.Add(dotNetMenuLanguage);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return;
            }
        }
        #endregion

        #region Function of GetPrincipleFluxPath

        /// <summary>
        /// Returns a PNG path on Tizen Lite and an SVG path otherwise, both under FLUX/ in the
        /// "PRINCIPLE" resources. image must be given without an extension.
        /// </summary>
        public static string GetPrincipleFluxPath(string image)
        {
            if (FSSystemProperty.IsTizenLite)
            {
                return ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/" + image + ".png");
            }
            return ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/" + image + ".svg");
        }

        #endregion

        /// <summary>
        /// Resolves image against PACKAGE_ID; ResourceNetwork.Data passes names with a leading "/".
        /// </summary>
        public static string GetResourcePath(string image)
        {
            return ResourceUtility.GetResourcePath(PACKAGE_ID, image);
        }
    }
}
