using System;
using Tizen.TV.System;

namespace Tizen.TV.Service.MyContents
{
    public static partial class MCAppControl
    {
        private static Vconf.VconfCallBack ttsChangedCallback;

        /// <summary>
        /// Called from MyContentsApp.OnCreate once the root layout exists: keeps the application (idle
        /// callbacks are added on it), reads the accessibility TTS setting and follows its changes.
        /// </summary>
        public static void OnCreate()
        {
            AppInstant = Tizen.Applications.Application.Current as Tizen.NUI.NUIApplication;
            MCGlobal.GetInstance().IsTTSOn = MCUtility.GetInstance().GetVconfBool(MCCommonDefine.DB_SETTING_ACCESSIBILITY_TTS);
            if (MCGlobal.GetInstance().IsTTSOn)
            {
                MCTts.InitTts();
            }
            ttsChangedCallback = onTtsChanged;
            Vconf.NotifyKeyChanged(MCCommonDefine.DB_SETTING_ACCESSIBILITY_TTS, ttsChangedCallback, IntPtr.Zero);
        }
    }
}
