/*
 * Holds the package identifiers, install paths and resource DLL file names used to locate and load
 * this component's assets. The two path properties ask the package manager on first read and cache
 * the answer. The shared-lib paths are built from them during static initialization.
 */
using System.Timers;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    #region Global Values
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting.networksettings";
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // Only a non-null result is cached, so a null lookup is repeated on the next read.
                if (basePath == null)
                {
                    basePath = FSPackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug($"[CobaNS][{PACKAGE_ID}] Base Path : [{basePath}]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// Static initializers run in textual order, so this reads BASE_PATH, and thus queries the
        /// package manager, the first time Globals is touched. basePath must stay declared above
        /// it, or its null initializer would discard the cached value.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = $"{BASE_PATH}/shared/res/";


        private static string resourceBasePath = null;
        public static string RESOURCE_BASE_PATH
        {
            get
            {
                if (resourceBasePath == null)
                {
                    string resourcePackageId = $"{PACKAGE_ID}.res";
                    resourceBasePath = FSPackageManagerAgent.GetInstance().Path(resourcePackageId);
                    FSLogger.Debug($"[CobaNS][{resourcePackageId}] Resource Base Path : [{resourceBasePath}]");
                }
                return resourceBasePath;
            }
        }

        /// <summary>
        /// Built during type initialization in the same way as SHARED_LIB_PATH, but from the
        /// separate resource package.
        /// </summary>
        public static readonly string RESOURCE_SHARED_LIB_PATH = $"{RESOURCE_BASE_PATH}/shared/res/";

        public static readonly string RESOURCE_LOGIC_DLL = "ResourceSettingnetworksettings.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceSettingnetworksettings.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = $"TextResourceSettingnetworksettings.resources.dll";
    }
    #endregion Global Values
}
