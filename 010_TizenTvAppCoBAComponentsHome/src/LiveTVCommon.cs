/*
 * Provides package-wide constants for the home component and the strings it reports as live TV
 * usage data. Globals resolves the package install path on first use and builds the shared
 * resource path from it. LiveTVKPI turns a ParamSource into report labels and stores the TV Plus
 * caller label in configuration.
 */
namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static class Globals
    {
        /// <summary>
        /// Resolved lazily from the package manager for PACKAGE_ID and cached in basePath; the
        /// lookup and its debug log run only while basePath is still null.
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = Tizen.TV.Service.CoBA.Common.PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    Tizen.TV.Service.CoBA.Common.FSLogger.DebugC("[%s1] Base Path : [%s2]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, PACKAGE_ID, basePath);
                }
                return basePath;
            }
        }

        /// <summary>
        /// Static fields initialize in declaration order, so PACKAGE_ID must stay above
        /// SHARED_LIB_PATH, whose initializer reads BASE_PATH and therefore PACKAGE_ID.
        /// </summary>
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.newhome";
        /// <summary>
        /// Evaluated once, when the class is first initialized, so it keeps the base path resolved
        /// at that moment.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string HOME_COMMON_DLL = "HomeCommon.dll";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceHome.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceHome.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceHome.resources.dll";
        private static string basePath = null;
    }
    public static class LiveTVKPI
    {
        public enum TVPlusCallerType
        {
            Launcher,
            RecommendationClick,
        }

        private static global::System.Collections.Generic.Dictionary<TVPlusCallerType, string> TVPlusCallerValueDic = new global::System.Collections.Generic.Dictionary<TVPlusCallerType, string>()
        {
            { TVPlusCallerType.Launcher, "eden_launcher_tile" },
            { TVPlusCallerType.RecommendationClick, "eden_recommendation_row_click" },
        };

        /// <summary>
        /// Coarse category: RVU, TVKey and Unknown all fall to "other", unlike ContentInfo, which
        /// sends RVU through the port-specific source text.
        /// </summary>
        public static string ContentType(ParamSource source)
        {
            switch(source)
            {
                case ParamSource.RF:
                    return "tuner";
                case ParamSource.TVPlus:
                    return "tvplus";
                case ParamSource.HDMI:
                case ParamSource.AV:
                case ParamSource.COMP:
                    return "stb";
                default:                    
                    return "other";
            }
        }

        public static string ContentInfo(ParamSource source, int hdmiPort, int mbrIndex)
        {
            switch (source)
            {
                case ParamSource.RF:
                    return "tuner";
                case ParamSource.TVPlus:
                    return "tvplus";
                case ParamSource.HDMI:
                case ParamSource.RVU:
                case ParamSource.AV:
                case ParamSource.COMP:
                    return LiveTVUtil.GetSourceText(source, hdmiPort, mbrIndex, true);
                default:
                    return "unknown";
            }
        }

        public static void SetTVPlusCallerValue(TVPlusCallerType type)
        {
            // A type with no mapped label, such as a cast integer, is ignored and leaves the
            // stored config value unchanged.
            if (!TVPlusCallerValueDic.ContainsKey(type))
                return;

            Tizen.TV.Service.CoBA.Common.FSConfigAdapter.GetInstance().SetConfigStr(Tizen.TV.Service.CoBA.Common.FSConfigAdapter.StrKey.TV_PLUS_CALLER_LOG_DATA, TVPlusCallerValueDic[type]);
        }
    }
}
