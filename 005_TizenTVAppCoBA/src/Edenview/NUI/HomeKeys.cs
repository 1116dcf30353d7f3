using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public partial class GUIDef
    {
        // App-control extra-data keys and values the show controller reads.
        public const string BG_LAUNCH = "__BG_LAUNCH";
        public const string NO_RAISE_WINDOW = "__NO_RAISE_WINDOW";
        public const string ENABLE = "enable";

        // entry_point values of the remote's keys that open a partial view.
        public const string MULTIVIEW_KEY = "multiview_key";
        public const string ANDROIDMENU_KEY = "androidmenu_key";
        public const string QUICKSETTING_KEY = "quicksetting_key";
    }

    internal static partial class Globals
    {
        // The first-boot wizard and its loading screen: the only callers that may show home while the wizard is due.
        public static readonly string OOBE_PACKAGE_ID = "org.tizen.wizard";
        public static readonly string OOBE_PRE_PACKAGE_ID = "org.tizen.wizard-loading";
    }

    internal partial class FSAVMuteControl
    {
        /// <summary>
        /// The form the application calls: evt_enable registers for the AVOC mute (false drops the registration);
        /// check_got_top_pair first checks the panel mute, as when home comes back on top.
        /// </summary>
        internal void ResigterEventForAvoc(bool evt_enable, bool check_got_top_pair, bool isStandby = false)
        {
            if (evt_enable)
            {
                ResigterEventForAvoc(check_got_top_pair, isStandby);
            }
            else
            {
                UnresigterEventForAvoc();
            }
        }
    }
}
