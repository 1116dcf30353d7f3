/*
 * Returns localized strings for a fixed set of on-screen texts. Text reads the menu language from
 * Vconf, turns it into a CultureInfo, and makes sure the satellite resource assembly for that
 * locale is loaded. It then maps the enum value to a resource id and looks the id up through
 * Resources.ResourceManager. Loaded locales are kept in a static list so each assembly is loaded
 * once per process. Globals supplies the package install path, resolved on first use, and the
 * resource file name.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Loader;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;
using Tizen.TV.System;

using Tizen.Tv.App.CoBA.Text.CSFS;

namespace Tizen.Tv.App.CoBA.Edenview.ResourceGUI
{
    public sealed class ResourceTts
    {
        public enum TextType
        {
            Item,
            MixOf,
            MixItems,
            SideBar,
            RemoteKeyGuide,
			RemoteKeyGuideForSM,
            HomePreparingTryAgain,
            Close,
            MLEDMultiHDMI,
            MLEDMultiviewMSG,
            EditListPressHoldSelectButton,
            // Names the home app (005) uses: two more texts, and the same texts under their string-table names.
            IDS_BR_BUTTON_NOW,
            IDS_HOME_BODY_PRESS_THE_MOTION_AND_VOICE_CONTROL_BUTTON_YE29,
            /// <summary>
            /// An alias has the same underlying value as its target, so the switch handles it the
            /// same way; for example WTH013 equals HomePreparingTryAgain and resolves to
            /// TV_SID_HOME_CCDEC_PREPARING_TRY_AGAIN_LATER.
            /// </summary>
            SETTINGS_REMOTE_KEY_GUIDE = RemoteKeyGuide,
            SETTINGS_REMOTE_KEY_GUIDE_SC = RemoteKeyGuideForSM,
            WTH013 = HomePreparingTryAgain,
            ELS001 = EditListPressHoldSelectButton,
            IDS_TVSETTINGS_BUTTON_CLOSE_M_HELP_ABB = Close,
        }

        // List of culture names whose binary resource has been loaded.
        private static List<string> dllCultures = new List<string>();

        public static string Text(TextType type)
        {
            string lang = Vconf.GetString("db/menu_widget/language");
            // A null or empty language setting falls back to US English, so a locale is always
            // converted and loaded.
            if (string.IsNullOrEmpty(lang))
            {
                lang = "en_US.utf8";
            }

            CultureInfo targetCulture = LanguageUtil.ConvertTizenLocaleToCultureInfo(lang);
            // Loading comes before the lookup so the satellite assembly for this locale is already
            // in the default load context when GetString searches for culture-specific resources.
            // It takes the raw Tizen locale string, not the CultureInfo.
            LoadTextResourceByCultureInfo(lang);

            FSLogger.DebugC("ETextType : %s1", FSLogger.GetEnumName(type));
            string resId = null;

            switch (type)
            {
                case TextType.Item:
                    resId = "COM_ITEM";
                    break;
                case TextType.MixOf:
                    resId = "COM_TV_SID_MIX_OF";
                    break;
                case TextType.MixItems:
                    resId = "COM_TV_SID_MIX_ITEMS";
                    break;
                case TextType.SideBar:
                    resId = "TV_SID_HOME_CBAUG_SIDE_BAR";
                    break;
                case TextType.RemoteKeyGuide:
                    resId = "TV_SID_HOME_CCAUG_PRESS_BUTTON_LAUNCH_QUICK_SETTINGS";
                    break;
                case TextType.RemoteKeyGuideForSM:
					resId = "TV_SID_GAMEHOME_CCMAR_PRESS_HOLD_CONTROLLER_QUICK_MENU_ABBR_IMG";
                    break;
                case TextType.HomePreparingTryAgain:
                    resId = "TV_SID_HOME_CCDEC_PREPARING_TRY_AGAIN_LATER";
                    break;
                case TextType.Close:
                    resId = "COM_SID_CLOSE";
                    break;
                case TextType.MLEDMultiHDMI:
                    resId = "TV_SID_MLED_CANOV_MULTI_HDMI";
                    break;
                case TextType.MLEDMultiviewMSG:
                    resId = "TV_SID_MLED_CBDEC_EXTERNAL_INPUT_HDMI_MULTIVIEW_MSG";
                    break;
                case TextType.EditListPressHoldSelectButton:
                    resId = "TV_SID_HOME_CCJAN_EDIT_LIST_PRESS_HOLD_SELECT_BUTTON";
                    break;
                // These two ids equal the member names, so ToString gives the key directly, for
                // example IDS_BR_BUTTON_NOW.
                case TextType.IDS_BR_BUTTON_NOW:
                case TextType.IDS_HOME_BODY_PRESS_THE_MOTION_AND_VOICE_CONTROL_BUTTON_YE29:
                    resId = type.ToString();
                    break;
                // Every distinct named value has a case, so this branch is reached only by numeric
                // values cast to TextType that the enum does not define.
                default:
                    FSLogger.ErrorC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    resId = "SID_UNDEFINED_MALEID";
                    break;
            }

            string result = null;

            // On an exception the error is logged and null is returned. GetString can also return
            // null when the id is not in the resources.
            try
            {
				result = Resources.ResourceManager.GetString(resId, targetCulture);
                FSLogger.DebugC(" %s1 - %s2 : %s3", targetCulture?.ToString(), resId, result);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return result;
        }

        // Load the binary resource file suitable for the culture info.
        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string dotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                // A locale is cached only after a successful load, so a failed load is tried again
                // on the next call.
                if (dllCultures.Contains(dotnetLocale))
                {
                    FSLogger.DebugC("[%s1] resource already loaded", dotnetLocale);
                    return;
                }

                // If the conversion gives en-US, the file loaded is
                // BASE_PATH/bin/en-US/csfs.TextResourceCSFS.resources.dll.
                string dllPath = Globals.BASE_PATH + "/bin/" + dotnetLocale + "/";
                FSLogger.DebugC("Load dll path : %s1", dllPath);

                Assembly assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPath + Globals.TEXT_RESOURCE_LOCAL_DLL);
                if (assembly == null)
                {
                    FSLogger.ErrorC("Failed LoadFromAssemblyPath");
                    return;
                }
                FSLogger.ErrorC(assembly.FullName);

                dllCultures.Add(dotnetLocale);
            }
            catch (Exception e)
            {
                // Any failure here, such as a missing file, is logged and swallowed. Text then
                // continues with whatever resources are already available.
                FSLogger.Error(e);
            }
        }
    }

    internal static class Globals
    {
        public static readonly String PACKAGE_ID = "com.quavilor.tv.csfs";
        public static readonly String TEXT_RESOURCE_LOCAL_DLL = "csfs.TextResourceCSFS.resources.dll";

        public static String BASE_PATH
        {
            get
            {
                // The path is queried once and cached. If the package manager returns null, the
                // query runs again on the next access.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", PACKAGE_ID, basePath);
                }
                return basePath;
            }
        }

        private static String basePath = null;
    }
}
