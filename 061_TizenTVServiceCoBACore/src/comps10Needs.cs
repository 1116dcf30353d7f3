using System.Collections.Generic;

// comps10: members the live TV components (010) call.
namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class PreviewManager
    {
        /// <summary>The preview store id of the TV Plus "for you" (recommended channels) entries.</summary>
        public const string TVPLUS_FORYOU = "tvplus_foryou";
    }

}

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public sealed partial class AppLauncher
    {
        /// <summary>Launches the app (not preloaded, no reply wanted); true when the launch request was accepted.</summary>
        public static bool LaunchAppWithResult(string appName, Dictionary<string, string> payLoad)
        {
            return LaunchAppWithResult(appName, payLoad, false, null);
        }
    }
}
