using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The TV's menu language, as the setting MenuLanguage holds it (e.g. "en_US"); when that
    /// setting is not set, the process's UI culture in the same form.
    /// </summary>
    public partial class MenuLanguageUtil : Singleton<MenuLanguageUtil>
    {
        private MenuLanguageUtil()
        {
        }

        public string MenuLanguage()
        {
            if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MenuLanguage, out string lang) && string.IsNullOrEmpty(lang) == false)
            {
                return lang;
            }
            return CultureInfo.CurrentUICulture.Name.Replace('-', '_');
        }

        /// <summary>Makes the menu language the UI culture of the process.</summary>
        public void UpdateMenuLanguage()
        {
            string lang = MenuLanguage();
            try
            {
                var culture = new CultureInfo(lang.Replace('_', '-'));
                CultureInfo.CurrentUICulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
            }
            catch (CultureNotFoundException e)
            {
                FSLogger.ErrorC("Unknown menu language %s1: %s2", s1: lang, s2: e.Message);
            }
        }
    }
}
