/*
 * Serves localized strings by key from resource assemblies in the current menu language. The
 * singleton constructor resolves the install directory through BasePath, loads the primary text
 * assembly into the default load context and builds one ResourceManager over a fixed resource
 * name. Each Text call reads the menu language and loads that language's satellite assembly
 * through LoadTextResource if needed. It then asks the ResourceManager for the key in the matching
 * culture; exceptions are logged and become null.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Loader;
using System.Resources;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ResourceHelper : Singleton<ResourceHelper>
    {
        static readonly string TEXT_RESOURCE_NAMESPACE = "Tizen.TV.Service.CoBA.Core.Text.Resources";
        /// <summary>
        /// Preferred directory, used only when the primary assembly exists here; otherwise the
        /// directory comes from configuration.
        /// </summary>
        static readonly string BASE_PATH = "/usr/share/dotnet.tizen/tvappapi";
        static readonly string TEXT_RESOURCE_PRIMARY_DLL = "Tizen.TV.Service.CoBA.Core.Text.dll";
        static readonly string TEXT_RESOURCE_LOCAL_DLL = "Tizen.TV.Service.CoBA.Core.Text.resources.dll";

        private List<string> dllCultures = new List<string>();
        /// <summary>
        /// Cached for the process; the getter recomputes while it is null or empty, so a failed
        /// configuration read is tried again on the next access.
        /// </summary>
        static string basePath = null;
        static string BasePath
        {
            get
            {
                if (String.IsNullOrEmpty(basePath))
                {
                    if (File.Exists(BASE_PATH + "/" + TEXT_RESOURCE_PRIMARY_DLL))
                    {
                        basePath = BASE_PATH;
                    }
                    else
                    {
                        if (!FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TIZEN_API_PATH, out basePath))
                        {
                            // The failure is only logged; basePath keeps whatever the out argument
                            // received and is still returned.
                            FSLogger.Exception(new Exception("Cannot get [db/dotnet-tv/tizen_api_path]"));
                        }
                    }
                    FSLogger.DebugC("CoBA Resource Path: [%s1]", basePath);
                }
                return basePath;
            }
        }

        global::System.Resources.ResourceManager resourceManager = null;

        ResourceHelper()
        {
            using (new CheckTime($"Create ResourceHelper"))
            {
                var primaryDllPath = BasePath + "/" + TEXT_RESOURCE_PRIMARY_DLL;
                // LoadFromAssemblyPath throws when the file is missing or invalid, so a bad path
                // makes construction fail rather than leave resourceManager null.
                var primaryDll = AssemblyLoadContext.Default.LoadFromAssemblyPath(primaryDllPath);

                if (primaryDll == null)
                {
                    throw new Exception($"primaryDll is not null!");
                }
                resourceManager = new global::System.Resources.ResourceManager(TEXT_RESOURCE_NAMESPACE, primaryDll);
            }
        }

        public static string Text(string propertyName)
        {
            if (propertyName == null)
            {
                FSLogger.DebugC("No Property Name ==> return...");
                // A null key returns before any language work or instance creation.
                return null;
            }

            // Set Text Resource
            var menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();

            var currentCultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

            // Case 1) Get Resource from Text Resource
            Singleton<ResourceHelper>.GetInstance().LoadTextResource(menuLanguage);

            string result = null;

            try
            {
                // GetString falls back through parent cultures to the neutral resources and
                // returns null when the key exists in none of them.
                result = Singleton<ResourceHelper>.GetInstance().resourceManager.GetString(propertyName, currentCultureInfo);
                FSLogger.DebugC($"  {currentCultureInfo} - {propertyName} : {result}");
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }

            return result;
        }

        private void LoadTextResource(string menuLanguage)
        {
            // dllCultures records the Tizen locale names whose satellite assembly loaded; a
            // language is added only after a successful load, so failures are retried on every
            // later Text call.
            var cultures = dllCultures;

            try
            {
                if (cultures.Contains(menuLanguage))
                {
                    FSLogger.DebugC("[%s1] resource already loaded", menuLanguage);
                }
                else
                {
                    var res = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                    // If the locale conversion yields, say, fr-FR, the path is BasePath/fr-FR/
                    // followed by the satellite file name.
                    var path = $"{BasePath}/{res}/{TEXT_RESOURCE_LOCAL_DLL}";

                    // Loads texts resources
                    var assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
                    FSLogger.DebugC("Load dll: %s1", path);

                    if (assembly != null)
                    {
                        FSLogger.ErrorC(assembly.FullName);
                        cultures.Add(menuLanguage);
                    }
                    else
                    {
                        FSLogger.ErrorC("Failed LoadFromAssemblyPath");
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }
    }
}
