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
    }
}
