// Stand-in for the TV's settings-menu service (Tizen.TV.Service.Settings): enabling again the items an app
// disabled by list (the home app, 005, disables picture items while it covers the picture).
using System.Linq;

namespace Tizen.TV.Service.Settings
{
    public static partial class Settings
    {
        public static bool EnableItemsByList(string[] itemIds, int count, string appName)
        {
            if (disabledByApp.TryGetValue(appName ?? "", out var set))
            {
                foreach (string id in itemIds.Take(count))
                {
                    set.Remove(id);
                }
            }
            return true;
        }
    }
}
