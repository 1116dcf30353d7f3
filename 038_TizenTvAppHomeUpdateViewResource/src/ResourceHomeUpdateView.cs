/*
 * Returns a localized string for one of three update-screen texts. Text reads the menu language
 * from vconf, ensures the resource assembly for that locale is loaded from the package's bin
 * folder, maps the enum to a string ID, and asks the resource manager for that ID in the matching
 * culture. Locales whose assembly loaded are kept in a static list shared across calls, so they
 * are not loaded again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Loader;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;
using Tizen.Tv.App.CoBA.Text.HomeUpdateView;

namespace Tizen.Tv.App.HomeUpdateView.ResourceHomeUpdateView
{
    public sealed class ResourceHomeUpdateView
    {
        /// <summary>
        /// Dotnet locale names whose resource assembly loaded; appended only after a successful
        /// load.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        public enum TextType
        {
            Updating, DoNotTurnOffDuringUpdate, Monitor,
            // The names the update app (006) uses for the same texts.
            Home_PleaseWaitUpgrade = Updating,
            Home_DontDisconnect_POWER_For_N_Info = DoNotTurnOffDuringUpdate,
            SMART_MONITOR = Monitor,
        };

        public static string Text(TextType type)
        {
            string menuLanguage = Vconf.GetString("db/menu_widget/language");
            if (string.IsNullOrEmpty(menuLanguage))
            {
                // An unset or empty menu language falls back to US English.
                menuLanguage = "en_US.utf8";
            }
            CultureInfo language = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            // The culture for the lookup and the assembly's load path both come from the same
            // Tizen locale string.
            LoadTextResourceByCultureInfo(menuLanguage);

            FSLogger.DebugC("ETextType : %s1", s1: FSLogger.GetEnumName(type));

            string menuStr = null;
            switch (type)
            {
                case TextType.Updating:
                    menuStr = "TV_SID_SMNT_CDMAY_UPDATING";
                    break;
                case TextType.DoNotTurnOffDuringUpdate:
                    menuStr = "PJT_SID_NOT_TRUN_OFF_TV_UPGRADE";
                    break;
                case TextType.Monitor:
                    menuStr = "COM_SID_SMNT_CAAUG_MNT";
                    break;
                // Reached only for values outside the three defined ones, such as a cast integer.
                default:
                    FSLogger.ErrorC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
                    menuStr = "SID_UNDEFINED_MALEID";
                    break;
            }

            string dllText = null;
            try
            {
                // Any exception here is logged and Text returns null.
                dllText = Resources.ResourceManager.GetString(menuStr, language);
                FSLogger.DebugC(" %s1 - %s2 : %s3", s1: language == null ? null : language.ToString(), s2: menuStr, s3: dllText);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return dllText;
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string dotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                // An already loaded locale skips the load.
                if (dllCultures.Contains(dotnetLocale))
                {
                    FSLogger.DebugC("[%s1] resource already loaded", s1: dotnetLocale);
                    return;
                }

                // For a converted locale L, the file loaded is the base path, then /bin/L/, then
                // the resource DLL name.
                string path = Globals.BASE_PATH + "/bin/" + dotnetLocale + "/";
                FSLogger.DebugC("Load dll path : %s1", s1: path);

                var dll = AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.TEXT_RESOURCE_LOCAL_DLL);
                if (dll == null)
                {
                    FSLogger.ErrorC("Failed LoadFromAssemblyPath");
                    return;
                }

                FSLogger.ErrorC(dll.FullName);
                // A load that throws is not recorded, so the next call tries it again.
                dllCultures.Add(dotnetLocale);
            }
            catch (Exception e)
            {
                // Load errors are only logged; Text still runs its lookup.
                FSLogger.Error(e);
            }
        }
    }
}
